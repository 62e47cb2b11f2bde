/*
 * Turns the wheel at constant speed until the milliseconds passed to Update reach the duration; a
 * null config means 1000 ms at the base defaults.
 */
namespace WheelModule
{
    public class WheelAnimRotateForDuration : WheelAnimation
    {
        private long m_lDuration = 1000;

        public WheelAnimRotateForDuration(SerializedAnimationStep config)
        {
            if (config != null)
            {
                m_lDuration = config.duration;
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
            // Example: 720 degrees per second, clockwise, 16 ms gives -11.52 degrees.
            return GetFrameScalar(deltaT)*m_fSpeed;
        }
    }
}
