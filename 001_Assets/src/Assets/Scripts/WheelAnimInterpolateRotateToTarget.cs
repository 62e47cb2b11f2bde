/*
 * Turns the wheel toward a target at a constant initial speed, then eases the speed toward a final
 * value over the last stretch so that it stops on the target. The constructor picks an ease-out
 * curve by name, reads the speeds, and precomputes how much rotation the ease will cover. Update
 * cruises until the remaining rotation drops below that distance and records the remaining
 * rotation at that moment. From then on GetSpeedRemaining moves progress from 0 to 1 and ends the
 * animation.
 */
using System;
using System.Collections.Generic;

public class WheelAnimInterpolateRotateToTarget : WheelAnimRotateToTarget
{
    private const string Interp_Type_Reverse_Linear = "linearEaseOut";

    private const string Interp_Type_Quadratic_Out = "quadraticEaseOut";
    private const string Interp_Type_Cubic_Out = "cubicEaseOut";

    private static readonly string Interpolation_Key = "interpolationType";

    private static readonly int iEstimatedFrameLength = 19;

    float m_fInterpRotationDistance = 0;

    bool m_bEaseOut = false;

    float m_fNextRotation = 0;


    /// <summary>
    /// Starts below any reachable progress value, so the first ease frame never trips the
    /// backwards-progress check.
    /// </summary>
    float m_fPreviousProgress = -1;
    float m_fRotationToTargetAtEaseStart = 0;

    protected float m_fSpeedFinal, m_fSpeedInitial;
    InterpolationDelegate m_interpFunction;

    float m_fMinSpeedMult = .1f;
    float m_fMaxSpeedMult = 1f;

    protected float m_fSpeedDelta = 1f;

    public WheelAnimInterpolateRotateToTarget(Dictionary<string, object> config, DailySpinResult result) : base(config, result)
    {
        m_interpFunction = GetInterpFunctionFromString(config.ContainsKey(Interpolation_Key) ? config[Interpolation_Key] : null);
        // The base constructor has already run, so the m_fSpeed fallback is available. InterpInit
        // must come before CalculateInterpRotationDistance, which uses both speeds and the curve.
        InterpInit(config);
        CalculateInterpRotationDistance();
    }

    protected void InterpInit(Dictionary<string, object> config)
    {
        if (config != null)
        {
            m_fSpeedInitial = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Initial_Key) ? config[Speed_Initial_Key] : null, m_fSpeed));
            m_fSpeedFinal = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Final_Key) ? config[Speed_Final_Key] : null, 1));

            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
        }
    }

    public override float Update(int deltaT, float curRotation)
    {
        if (m_bFirstUpdate)
        {
            if (m_bUseCurrentAsTarget)
            {
                // On the first frame a target relative to the current position becomes an absolute
                // one.
                m_fRotationTarget += curRotation;
            }

            m_bFirstUpdate = false;
        }

        m_iTime += deltaT;
        
        // Interpolate from speedInitial to speedFinal
        if (m_bEaseOut)
        {
            return GetSpeedRemaining(GetRotationToTarget(curRotation), deltaT);
        }
        else
        {
            m_fRotationToTarget = GetRotationToTarget(curRotation);
            // The frame that switches to easing still returns the cruise speed, so easing starts
            // on the next frame.
            if (m_fInterpRotationDistance > m_fRotationToTarget)
            {
                m_bEaseOut = true;
                m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
            }

            return (m_fSpeedInitial) * GetFrameScalar(deltaT);
        }
    }

    protected override float GetSpeedRemaining(float rotationToTarget, int deltaT)
    {
        float progress = 1 - (rotationToTarget/m_fRotationToTargetAtEaseStart);

        // Progress going backwards means the remaining rotation grew. The animation then ends by
        // returning the whole remaining rotation in the wheel's direction.
        if (m_fPreviousProgress > progress)
        {
            m_bComplete = true;
            return rotationToTarget * GetDirectionScalar();
        }

        m_fPreviousProgress = progress;
        m_fNextRotation = (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, progress)) * GetFrameScalar(deltaT);

        // A step that would reach or pass the target is replaced by the exact remaining rotation,
        // so the wheel lands on the target.
        if (Math.Abs(m_fNextRotation) >= rotationToTarget)
        {
            m_bComplete = true;
            return rotationToTarget * GetDirectionScalar();
        }

        return m_fNextRotation;
    }

    private float ReverseLinearInterp(float speed, float progress)
    {
        // The factor is clamped to 0.1 to 1. With initial 10 and final 1 (delta -9), progress 0
        // gives 10 - 0.9 = 9.1 and progress 1 gives 1. The squared and cubed curves below keep the
        // speed high for longer before it drops.
        return speed * CapSpeedMult(progress);
    }

    private float QuadraticOutInterp(float speed, float progress)
    {
        return speed * CapSpeedMult(progress * progress);
    }

    private float CubicOutInterp(float speed, float progress)
    {
        return speed * CapSpeedMult(progress * progress * progress);
    }

    private float CapSpeedMult(float mult)
    {
        if (mult > m_fMaxSpeedMult)
        {
            mult = m_fMaxSpeedMult;
        }
        else if (mult < m_fMinSpeedMult)
        {
            mult = m_fMinSpeedMult;
        }

        return mult;
    }

    private InterpolationDelegate GetInterpFunctionFromString(object interpType)
    {
        if (interpType != null && interpType is string)
        {
            switch ((string)interpType)
            {
                case (Interp_Type_Cubic_Out):
                    return CubicOutInterp;
                case (Interp_Type_Quadratic_Out):
                    return QuadraticOutInterp;
                case (Interp_Type_Reverse_Linear):
                default:
                    return ReverseLinearInterp;
            }
        }

        return ReverseLinearInterp;
    }

    private void CalculateInterpRotationDistance()
    {
        m_fInterpRotationDistance = 0;

        // Simulates m_lMinDuration / 19 frames at progress j / i. For example, 1900 gives 100
        // frames at progress 0 to 0.99. A minimum duration under 19 gives no frames and a distance
        // of 0.
        for (long i = m_lMinDuration / iEstimatedFrameLength, j = 0; j < i; j++)
        {
            m_fInterpRotationDistance += (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, ((float)j)/((float)i))) * GetFrameScalar(iEstimatedFrameLength);
        }

        m_fInterpRotationDistance = Math.Abs(m_fInterpRotationDistance);
    }
}
