/*
 * Produces a per-frame wheel rotation whose speed moves from an initial value to a final value
 * over a fixed duration, along an easing curve chosen by name in the config. The constructor reads
 * the duration, picks the curve, and then runs Init and InterpInit in that order. Update adds the
 * frame time to the elapsed time and adds the eased share of the speed change to the initial
 * speed. Complete reports when the elapsed time reaches the duration.
 */
using System;
using System.Collections.Generic;

public class WheelAnimInterpolateRotateForDuration : WheelAnimation
{
    private const string Interp_Type_Linear = "linearEaseIn";
    private const string Interp_Type_Reverse_Linear = "linearEaseOut";

    private const string Interp_Type_Quad_Ease_In = "quadraticEaseIn";
    private const string Interp_Type_Quad_Ease_Out = "quadraticEaseOut";

    private const string Interp_Type_Cubic_Ease_In = "cubicEaseIn";
    private const string Interp_Type_Cubic_Ease_Out = "cubicEaseOut";

    long m_lDuration = 1000;
    protected float m_fSpeedFinal, m_fSpeedInitial, m_fSpeedDelta;

    InterpolationDelegate m_interpFunction;

    static readonly string Interpolation_Key = "interpolationType";

    float m_fMinSpeedMult = .01f;
    float m_fMaxSpeedMult = 1f;
    

    public WheelAnimInterpolateRotateForDuration(Dictionary<string, object> config)
    {
        if (config != null)
        {
            // The current m_lDuration of 1000 is passed as the fallback for a missing key.
            m_lDuration = ConvertObjectToType<long>(config.ContainsKey(Duration_Key) ? config[Duration_Key] : null, m_lDuration);
            m_interpFunction = GetInterpFunctionFromString(config.ContainsKey(Interpolation_Key) ? config[Interpolation_Key] : null);
            Init(config);
            // InterpInit runs after Init, so its m_fSpeed fallback for the final speed is read
            // only after Init has run.
            InterpInit(config);
        }
    }

    protected void InterpInit(Dictionary<string, object> config)
    {
        if (config != null)
        {
            m_fSpeedFinal = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Final_Key) ? config[Speed_Final_Key] : null, m_fSpeed));
            // Both speeds are made non-negative. The delta is therefore negative when the final
            // speed is lower, and the wheel slows down over the duration.
            m_fSpeedInitial = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Initial_Key) ? config[Speed_Initial_Key] : null, 0));

            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
        }
    }

    public override bool Complete()
    {
        return m_iTime >= m_lDuration;
    }

    public override float Update(int deltaT, float rotation)
    {
        m_iTime += deltaT;
        // Progress is elapsed time divided by duration. For example, with initial 0, final 10, the
        // linear curve and 500 of 1000 elapsed, the speed is 0 + 10 * 0.5 = 5 before the frame
        // scalar.
        return (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, ((float)m_iTime)/((float)m_lDuration))) * GetFrameScalar(deltaT);
    }

    private float LinearInterp(float speed, float progress)
    {
        return speed * CapSpeedMult(progress);
    }

    private float ReverseLinearInterp(float speed, float progress)
    {
        return speed * CapSpeedMult(1f - progress);
    }

    private float QuadraticEaseIn(float speed, float progress)
    {
        return speed * CapSpeedMult(progress * progress);
    }

    private float QuadraticEaseOut(float speed, float progress)
    {
        return speed * CapSpeedMult((1f - progress) * (1f - progress));
    }

    private float CubicEaseIn(float speed, float progress)
    {
        return speed * CapSpeedMult((float)Math.Pow(progress, 3f));
    }
    
    private float CubicEaseOut(float speed, float progress)
    {
        return speed * CapSpeedMult((float)Math.Pow(1f - progress, 3f));
    }

    /// <summary>
    /// Keeps the curve factor between 0.01 and 1. Progress past the duration therefore holds the
    /// final speed, and progress 0 still moves the speed by 1% of the delta.
    /// </summary>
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
                case (Interp_Type_Quad_Ease_In):
                    return QuadraticEaseIn;
                case (Interp_Type_Quad_Ease_Out):
                    return QuadraticEaseOut;
                case (Interp_Type_Cubic_Ease_In):
                    return CubicEaseIn;
                case (Interp_Type_Cubic_Ease_Out):
                    return CubicEaseOut;
                case (Interp_Type_Reverse_Linear):
                    return ReverseLinearInterp;
                case (Interp_Type_Linear):
                // An unknown name uses the linear curve, as linearEaseIn does, and so does a
                // missing or non-string value below.
                default:
                    return LinearInterp;
            }
        }

        return LinearInterp;
    }
}
