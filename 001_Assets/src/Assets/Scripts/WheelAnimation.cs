/*
 * Base for wheel animation steps. The caller runs Update once per frame with elapsed milliseconds
 * and the current rotation, applies the returned rotation delta, and polls Complete. Init reads
 * speed in degrees per second, direction and a stop-audio flag from a config dictionary. Each
 * setting falls back to its field default when the key is absent or holds the wrong type.
 */
using System;
using System.Collections.Generic;

public abstract class WheelAnimation
{
    protected static readonly string Speed_Key = "speed";
    protected static readonly string Speed_Final_Key = "speedFinal";
    protected static readonly string Speed_Initial_Key = "speedInitial";

    protected static readonly string Duration_Key = "duration";
    protected static readonly string Clockwise_Key = "clockwise";

    protected static readonly string WheelStopAudio_Key = "playWheelStopAudio";

    public delegate float InterpolationDelegate(float speed, float progress);

    protected float m_fSpeed = 720f;
    protected bool m_bClockwise = true;
    protected int m_iTime = 0;
    protected bool m_bPlayWheelStopAudio = false;

    public abstract bool Complete();
    public abstract float Update(int deltaT, float rotation);

    public bool PlayWheelStopAudio { get { return m_bPlayWheelStopAudio; } }

    protected void Init(Dictionary<string, object> config)
    {
        // Init attributes from config
        if (config != null)
        {
            // Math.Abs drops any sign, so direction comes only from the "clockwise" flag.
            m_fSpeed = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Key) ? config[Speed_Key] : null, m_fSpeed));
            m_bClockwise = ConvertObjectToType<bool>(config.ContainsKey(Clockwise_Key) ? config[Clockwise_Key] : null, m_bClockwise);
            m_bPlayWheelStopAudio = ConvertObjectToType<bool>(config.ContainsKey(WheelStopAudio_Key) ? config[WheelStopAudio_Key] : null, m_bPlayWheelStopAudio);
        }

        // Elapsed time is reset even when config is null.
        m_iTime = 0;
    }

    protected float GetFrameScalar(int deltaT)
    {
        // Clockwise gives a negative delta: 16 ms becomes -0.016.
        return GetDirectionScalar() * (deltaT / 1000f);
    }

    protected float GetDirectionScalar()
    {
        return m_bClockwise ? -1 : 1;
    }

    protected T ConvertObjectToType<T>(object obj, T defaultValue)
    {
        // `is T` needs the exact boxed type, so a boxed int read for a long or double setting
        // fails and the default is returned.
        if (obj != null && obj is T)
        {
            return (T)obj;
        }

        return defaultValue;
    }
}
