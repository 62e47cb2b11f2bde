/*
 * Spins the wheel at constant speed for a configured number of milliseconds (default 1000),
 * ignoring the wheel's current rotation.
 */
using System.Collections.Generic;

public class WheelAnimRotateForDuration : WheelAnimation
{
    long m_lDuration = 1000;

    public WheelAnimRotateForDuration(Dictionary<string, object> config)
    {
        if (config != null)
        {
            m_lDuration = ConvertObjectToType<long>(config.ContainsKey(Duration_Key) ? config[Duration_Key] : null, m_lDuration);
            Init(config);
        }
    }

    public override bool Complete()
    {
        return m_iTime >= m_lDuration;
    }

    public override float Update(int deltaT, float rotation)
    {
        m_iTime += deltaT;
        // Example: at speed 720, clockwise, a deltaT of 16 gives 720 × -0.016 = -11.52 degrees.
        return GetFrameScalar(deltaT) * m_fSpeed;
    }
}
