/*
 * Spins the wheel at full speed for at least the configured duration, then stops exactly on a
 * target angle that InitTarget takes from the spin result, a fixed value or the first rotation
 * seen, plus an offset. Each Update measures the distance left in the spin direction and snaps
 * onto the target, setting Complete, once that distance is under one frame's step.
 */
using System;

namespace WheelModule
{
    public class WheelAnimRotateToTarget : WheelAnimation
    {
        protected float m_fRotationTarget;
        protected bool m_bComplete;
        protected bool m_bUseCurrentAsTarget;
        protected float m_fRotationToTarget;

        protected int m_iTimeToTargetAtFullSpeed;

        protected long m_lMinDuration = 1000L;
        protected bool m_bFirstUpdate = true;

        protected float m_fRotationOffset = 0f;

        /// <summary>
        /// With a null config nothing is set: 1000 ms minimum, base speed and direction, target 0.
        /// </summary>
        public WheelAnimRotateToTarget(SerializedAnimationStep config, SpinResultData result)
        {
            if (config != null)
            {
                m_lMinDuration = config.duration;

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
            // A CURRENT target is fixed once: the rotation seen on the first Update plus the
            // offset.
            if (m_bFirstUpdate && m_bUseCurrentAsTarget)
            {
                m_fRotationTarget += curRotation;
            }

            m_iTime += deltaT;
            m_fRotationToTarget = GetRotationToTarget(curRotation);

            m_iTimeToTargetAtFullSpeed = DurationAtFullSpeed(m_fRotationToTarget);
            m_bFirstUpdate = false;

            // Easeout moveTo target
            if (m_iTimeToTargetAtFullSpeed > m_lMinDuration - m_iTime)
            {
                // Both branches move at full speed, but only this one can land on the target; it
                // is taken once reaching the target at full speed needs more time than the minimum
                // has left, and always after the minimum has passed. Example: 90 degrees at 720
                // per second needs 125 ms.
                return GetSpeedRemaining(m_fRotationToTarget, deltaT);
            }
            // Full Speed
            else
            {
                return m_fSpeed*GetFrameScalar(deltaT);
            }
        }

        protected virtual float GetSpeedRemaining(float rotationToTarget, int deltaT)
        {
            // The distance is positive, so the last step gets the direction's sign and ends
            // exactly on the target.
            if (rotationToTarget < Math.Abs(m_fSpeed*GetFrameScalar(deltaT)))
            {
                m_bComplete = true;
                return GetDirectionScalar()*rotationToTarget;
            }
            else
            {
                return m_fSpeed*GetFrameScalar(deltaT);
            }
        }

        protected void InitTarget(SerializedAnimationStep config, SpinResultData result)
        {
            m_fRotationOffset = config.rotationOffset;

            string targetType = config.targetType ?? string.Empty;
            // Null is read as empty text; types matching no case share BEGIN's target, the offset
            // alone.
            switch (targetType.ToLower())
            {
                case ConfigKeys.TARGET_TYPE_END:
                    // A result outside 0 to 360 leaves the target at 0, without the offset.
                    if (result.FinalRotation >= 0 && result.FinalRotation <= 360)
                    {
                        m_fRotationTarget = result.FinalRotation + m_fRotationOffset;
                    }
                    break;
                case ConfigKeys.TARGET_TYPE_DEGREES:
                    m_fRotationTarget = config.targetValue + m_fRotationOffset;
                    break;
                case ConfigKeys.TARGET_TYPE_CURRENT:
                    m_bUseCurrentAsTarget = true;
                    m_fRotationTarget = m_fRotationOffset;
                    break;
                case ConfigKeys.TARGET_TYPE_BEGIN:
                default:
                    m_fRotationTarget = m_fRotationOffset;
                    break;
            }
        }

        protected int DurationAtFullSpeed(float rotationToTarget)
        {
            // Milliseconds, truncated: 180 degrees at 720 per second gives 250.
            return (int) ((rotationToTarget/m_fSpeed)*1000);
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
        /// Clockwise distance in degrees: 350 to 10 gives 20; equal angles give 360, a full turn,
        /// not 0.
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

        /// <summary>
        /// Swapping the ends measures the counter-clockwise way: 10 to 350 gives 20.
        /// </summary>
        private float GetCounterClockwiseRotation(float fFrom, float fTo)
        {
            return GetClockwiseRotation(fTo, fFrom);
        }
    }
}
