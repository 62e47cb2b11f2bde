/*
 * Base for wheel steps: the caller feeds Update the elapsed milliseconds and current rotation,
 * applies the signed degrees returned and moves on once Complete is true. Init copies the speed as
 * an absolute value, the direction and the stop-sound flag, and resets the elapsed time.
 */
using System;

namespace WheelModule
{
    public abstract class WheelAnimation
    {
        public delegate float InterpolationDelegate(float speed, float progress);

        protected float m_fSpeed = 720f;
        protected bool m_bClockwise = true;
        protected int m_iTime = 0;
        protected bool m_bPlayWheelStopAudio = false;

        public abstract bool Complete();
        public abstract float Update(int deltaT, float rotation);

        public bool PlayWheelStopAudio
        {
            get { return m_bPlayWheelStopAudio; }
        }

        protected void Init(SerializedAnimationStep config)
        {
            if (config != null)
            {
                m_fSpeed = Math.Abs(config.speed);
                m_bClockwise = config.clockwise;
                m_bPlayWheelStopAudio = config.playWheelStopAudio;
            }

            m_iTime = 0;
        }

        protected float GetFrameScalar(int deltaT)
        {
            return GetDirectionScalar()*(deltaT/1000f);
        }

        protected float GetDirectionScalar()
        {
            // Clockwise gives -1, so clockwise steps return negative degrees.
            return m_bClockwise ? -1 : 1;
        }
    }
}
