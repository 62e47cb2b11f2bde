/*
 * A wheel animation step that lasts for the configured duration. On each update it returns the
 * initial speed plus an eased share of the difference between the final and initial speeds, scaled
 * by the base class's frame scalar. The easing function is chosen once in the constructor from the
 * config's interpolation string. The step reports complete once the accumulated time reaches the
 * duration.
 */
using System;
using UnityEngine;

//a wheel animation that rotates at an interpolated speed between a value for a fixed duration
namespace WheelModule
{
    public class WheelAnimInterpolateRotateForDuration : WheelAnimation
    {
        private WheelAnimation.InterpolationDelegate m_interpFunction;
        protected float m_fSpeedFinal;
        protected float m_fSpeedInitial;
        /// <summary>
        /// Final minus initial speed; it is negative when the wheel slows, so the eased share then
        /// reduces the speed.
        /// </summary>
        protected float m_fSpeedDelta = 0f;

        private long m_lDuration = 1000;

        /// <summary>
        /// These bound the easing multiplier, so even at progress 0 a little of the delta applies:
        /// a linear step gives initial + 0.01 × delta.
        /// </summary>
        private float m_fMinSpeedMult = 0.01f;
        private float m_fMaxSpeedMult = 1f;

        public WheelAnimInterpolateRotateForDuration(SerializedAnimationStep config)
        {
            m_lDuration = config.duration;
            m_interpFunction = GetInterpFunctionFromString(config.interpolationType);

            // Init runs first, then InterpInit sets the speeds from the same config.
            Init(config);
            InterpInit(config);
        }

        protected void InterpInit(SerializedAnimationStep config)
        {
            // Taking absolute values drops any sign given in the config for either speed.
            m_fSpeedFinal = Math.Abs(config.speedFinal);
            m_fSpeedInitial = Math.Abs(config.speedInitial);
            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
        }

        public override bool Complete()
        {
            return m_iTime >= m_lDuration;
        }

        public override float Update(int deltaT, float rotation)
        {
            m_iTime += deltaT;
            // For example, initial 10, final 2 (delta −8), linear easing, duration 1000 and time
            // 250 give progress 0.25 and a speed of 10 − 2 = 8 before frame scaling; once progress
            // passes 1, the cap holds the speed at the final value.
            return (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, (float) m_iTime/(float) m_lDuration))*
                   GetFrameScalar(deltaT);
        }

        private float LinearInterp(float speed, float progress)
        {
            return speed*CapSpeedMult(progress);
        }

        private float ReverseLinearInterp(float speed, float progress)
        {
            // Linear-out runs the multiplier from 1 down to 0, so progress 0.25 gives 0.75.
            return speed*CapSpeedMult(1f - progress);
        }

        private float QuadraticEaseIn(float speed, float progress)
        {
            return speed*CapSpeedMult(progress*progress);
        }

        private float QuadraticEaseOut(float speed, float progress)
        {
            // At progress 0.5 the multiplier is 0.25, so most of the delta applies early in the
            // step.
            return speed*CapSpeedMult((1.0f - progress)*(1.0f - progress));
        }

        private float CubicEaseIn(float speed, float progress)
        {
            return speed*CapSpeedMult((float) Math.Pow(progress, 3));
        }

        private float CubicEaseOut(float speed, float progress)
        {
            return speed*CapSpeedMult((float) Math.Pow(1.0f - progress, 3));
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

        private WheelAnimation.InterpolationDelegate GetInterpFunctionFromString(object interpType)
        {
            // Null values, non-strings and unrecognised strings all fall back to linear easing.
            if (interpType != null && interpType is string)
            {
                switch ((string) interpType)
                {
                    case ConfigKeys.INTERP_TYPE_QUAD_IN:
                        return QuadraticEaseIn;
                    case ConfigKeys.INTERP_TYPE_QUAD_OUT:
                        return QuadraticEaseOut;
                    case ConfigKeys.INTERP_TYPE_CUBIC_IN:
                        return CubicEaseIn;
                    case ConfigKeys.INTERP_TYPE_CUBIC_OUT:
                        return CubicEaseOut;
                    case ConfigKeys.INTERP_TYPE_LINEAR_OUT:
                        return ReverseLinearInterp;
                    case ConfigKeys.INTERP_TYPE_LINEAR_IN:
                    default:
                        return LinearInterp;
                }
            }

            return LinearInterp;
        }
    }
}
