/*
 * Spins the wheel at full speed for at least a minimum duration, then lands exactly on a target
 * angle chosen at construction from the config and the spin result. Each Update measures the
 * remaining angle to the target in the configured direction and converts it to milliseconds at
 * full speed. Full speed holds until that time exceeds what is left of the minimum duration. After
 * that, GetSpeedRemaining keeps full speed until the gap is smaller than one frame's step, then
 * returns exactly the gap and marks the animation complete.
 */
using System;
using System.Collections.Generic;

public class WheelAnimRotateToTarget : WheelAnimation
{
    protected static readonly string Target_Type_Key = "targetType";
    protected static readonly string Target_Value_Key = "targetValue";
    protected static readonly string Rotation_Offset_Key = "rotationOffset";

    protected float m_fRotationTarget;
    protected bool m_bComplete;
    /// <summary>
    /// Set by the "current" target type: the offset is added to the wheel's rotation on the first
    /// Update only.
    /// </summary>
    protected bool m_bUseCurrentAsTarget;
    protected float m_fRotationToTarget;

    protected int m_iTimeToTargetAtFullSpeed;

    /// <summary>
    /// Milliseconds before landing may begin, read from the "duration" key.
    /// </summary>
    protected long m_lMinDuration = 1000L;
    protected bool m_bFirstUpdate = true;

    protected float m_fRotationOffset = 0f;

    public WheelAnimRotateToTarget(Dictionary<string, object> config, DailySpinResult result)
    {
        if (config != null)
        {
            m_lMinDuration = ConvertObjectToType<long>(config.ContainsKey(Duration_Key) ? config[Duration_Key] : null, m_lMinDuration);

            Init(config);

            InitTarget(config, result);
        }
    }

    public override bool Complete()
    {
        return m_bComplete;
    }

    public override float Update(int deltaT, float curRotation)
    {
        if (m_bFirstUpdate && m_bUseCurrentAsTarget)
        {
            m_fRotationTarget += curRotation;
        }

        m_iTime += deltaT;
        m_fRotationToTarget = GetRotationToTarget(curRotation);

        // Example: 90 degrees left at speed 720 gives 125 ms. With a 1000 ms minimum, landing
        // starts once more than 875 ms have passed, and once the minimum has elapsed it applies on
        // every frame.
        m_iTimeToTargetAtFullSpeed = DurationAtFullSpeed(m_fRotationToTarget);
        m_bFirstUpdate = false;

        // Easeout moveTo target
        if (m_iTimeToTargetAtFullSpeed > m_lMinDuration - m_iTime)
        {
            return GetSpeedRemaining(m_fRotationToTarget, deltaT);
        }
        // Full Speed
        else
        {
            return m_fSpeed * GetFrameScalar(deltaT);
        }
    }

    protected virtual float GetSpeedRemaining(float rotationToTarget, int deltaT)
    {
        // Compares against the step's magnitude, because the frame step is negative when
        // clockwise.
        if (rotationToTarget < Math.Abs(m_fSpeed * GetFrameScalar(deltaT)))
        {
            m_bComplete = true;
            // The direction sign turns the positive gap into a rotation delta matching the
            // full-speed frames.
            return GetDirectionScalar() * rotationToTarget;
        }
        else
        {
            return m_fSpeed * GetFrameScalar(deltaT);
        }
    }

    protected void InitTarget(Dictionary<string, object> config, DailySpinResult result)
    {
        // Offset in degrees, added for every target type except an out-of-range "end".
        m_fRotationOffset = (float)ConvertObjectToType<double>(config.ContainsKey(Rotation_Offset_Key) ? config[Rotation_Offset_Key] : null, 0);

        var targetType = ConvertObjectToType<string>(config.ContainsKey(Target_Type_Key) ? config[Target_Type_Key] : null, string.Empty);
        // Lower-cased, so matching ignores case. A missing or non-string type becomes empty and
        // takes the default branch.
        switch (targetType.ToLower())
        {
            case ("end"):
                // Outside 0..360 the target keeps its field default of 0 and gets no offset.
                if (result.FinalRotation >= 0 && result.FinalRotation <= 360)
                {
                    m_fRotationTarget = result.FinalRotation + m_fRotationOffset;
                }
                break;
            case ("degrees"):
                var rotationTarget = (float)ConvertObjectToType<double>(config.ContainsKey(Target_Value_Key) ? config[Target_Value_Key] : null, 0d);
                m_fRotationTarget = rotationTarget + m_fRotationOffset;
                break;
            case ("current"):
                m_bUseCurrentAsTarget = true;
                m_fRotationTarget = m_fRotationOffset;
                break;
            case ("begin"):
            default:
                m_fRotationTarget = m_fRotationOffset;
                break;
        }
    }

    protected int DurationAtFullSpeed(float rotationToTarget)
    {
        // Degrees divided by degrees per second, in milliseconds, truncated: 90 / 720 × 1000 =
        // 125.
        return (int)((rotationToTarget / m_fSpeed)*1000);
    }

    protected float GetRotationToTarget(float curRotation)
    {
        if (m_bClockwise)
        {
            return GetClockwiseRotation(curRotation, m_fRotationTarget);
        }
        else
        {
            return GetCounterClockwiseRotation(curRotation, m_fRotationTarget);
        }
    }
    
    /// <summary>
    /// Angle from fFrom up to fTo, wrapping at 360. From 350 to 10 gives 20, and from 10 to 350
    /// gives 340. Equal angles give 360, a full turn, not 0.
    /// </summary>
    private float GetClockwiseRotation(float fFrom, float fTo)
    {
        if (fTo > fFrom)
        {
            return fTo - fFrom;
        }
        else
        {
            return 360 - fFrom + fTo;
        }
    }

    private float GetCounterClockwiseRotation(float fFrom, float fTo)
    {
        // Swapping the arguments measures the same wrap-around gap in the other direction.
        return GetClockwiseRotation(fTo, fFrom);
    }
}
