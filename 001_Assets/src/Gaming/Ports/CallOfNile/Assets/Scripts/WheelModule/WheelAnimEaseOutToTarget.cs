/*
 * Wheel rotation step that spins at a constant speed and then eases out onto a target angle.
 * Update returns the rotation to apply each frame. It keeps the initial speed until the remaining
 * distance drops below a minimum estimated at construction. After that it takes its speed from the
 * chosen curve against progress toward the target, and it snaps onto the target once one frame's
 * speed would reach it.
 */
using System;
using UnityEngine;

namespace WheelModule
{
    public class WheelAnimEaseOutToTarget : WheelAnimRotateToTarget
    {
        private float m_fMinimumRotationDistance;
        private bool m_bEaseOut;
        private float m_fRotationToTargetAtEaseStart;

        protected float m_fSpeedFinal;
        protected float m_fSpeedInitial;
        protected float m_fSpeedDelta = 0f;

        private float m_fMinSpeedMult = 0.1f;
        private float m_fMaxSpeedMult = 1f;

        private WheelAnimation.InterpolationDelegate m_interpFunction;

        public WheelAnimEaseOutToTarget(SerializedAnimationStep config, SpinResultData result)
            : base(config, result)
        {
            // The curve must be chosen before InterpInit, because the minimum-distance estimate
            // there calls it.
            m_interpFunction = GetInterpFunctionFromString(config.interpolationType);
            InterpInit(config);
        }

        protected void InterpInit(SerializedAnimationStep config)
        {
            Init(config);
            m_fSpeedFinal = Math.Abs(config.speedFinal);
            m_fSpeedInitial = Math.Abs(config.speedInitial);
            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
            // The estimate uses the speeds set just above, so these lines must stay in this order;
            // the result is then capped at 330 degrees.
            m_fMinimumRotationDistance = Math.Abs(EstimateMinimumRotation());

            if (m_fMinimumRotationDistance > 330f)
            {
                m_fMinimumRotationDistance = 330f;
            }
        }

        public override float Update(int deltaT, float curRotation)
        {
            if (m_bFirstUpdate)
            {
                if (m_bUseCurrentAsTarget)
                {
                    m_fRotationTarget += curRotation;
                }

                // A zero initial speed or no minimum distance skips the constant phase, so easing
                // starts on the first frame.
                if (m_fSpeedInitial == 0.0f || m_fMinimumRotationDistance <= 0.0f)
                {
                    m_bEaseOut = true;
                    m_fRotationToTargetAtEaseStart = GetRotationToTarget(curRotation);
                }

                m_bFirstUpdate = false;
            }

            m_iTime += deltaT;

            //how far we still need to rotate
            m_fRotationToTarget = GetRotationToTarget(curRotation);

            if (m_bEaseOut)
            {
                // Progress runs from 0 at ease start to 1 at the target. With speedInitial 10 and
                // speedFinal 2 the delta is -8, so the linear curve gives 2 at progress 0, 6 at
                // 0.5, and 9.2 once the multiplier reaches its 0.1 floor.
                float progress = 1f - (m_fRotationToTarget/m_fRotationToTargetAtEaseStart);
                float speed = (m_fSpeedInitial + m_interpFunction.Invoke(m_fSpeedDelta, progress))*GetFrameScalar(deltaT);
                // When this frame would reach or pass the target, the step completes and returns
                // exactly the remaining distance.
                if (Math.Abs(speed) >= m_fRotationToTarget)
                {
                    m_bComplete = true;
                    return m_fRotationToTarget*GetDirectionScalar();
                }

                return speed;
            }
            else
            {
                // Continue spinning at a constant speed if we have a minimum rotation distance in the animation
                // define and we aren't closer to the target than the minimum rotation distance
                if (m_fMinimumRotationDistance > m_fRotationToTarget)
                {
                    // The switch only records the distance now; this frame still returns the
                    // constant speed, and easing starts on the next Update.
                    m_bEaseOut = true;
                    m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
                }

                return m_fSpeedInitial*GetFrameScalar(deltaT);
            }
        }

        private float ReverseLinearInterp(float speed, float progress)
        {
            return speed*CapSpeedMult((1f - progress));
        }

        private float QuadraticOutInterp(float speed, float progress)
        {
            return speed*CapSpeedMult((1.0f - progress)*(1.0f - progress));
        }

        private float CubicOutInterp(float speed, float progress)
        {
            return speed*CapSpeedMult((1.0f - progress)*(1.0f - progress)*(1.0f - progress));
        }

        /// <summary>
        /// Clamps the curve multiplier to the range 0.1 to 1, so the speed delta never fully drops
        /// out near the target.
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

        /// <summary>
        /// Unrecognised strings, the _IN variants, and null or non-string values all get the linear
        /// curve.
        /// </summary>
        private WheelAnimation.InterpolationDelegate GetInterpFunctionFromString(object interpType)
        {
            if (interpType != null && interpType is string)
            {
                switch ((string) interpType)
                {
                    case ConfigKeys.INTERP_TYPE_CUBIC_OUT:
                        return CubicOutInterp;
                    case ConfigKeys.INTERP_TYPE_QUAD_OUT:
                        return QuadraticOutInterp;
                    case ConfigKeys.INTERP_TYPE_LINEAR_OUT:
                    default:
                        return ReverseLinearInterp;
                }
            }

            return ReverseLinearInterp;
        }

        private static readonly int iEstimatedFrameLength = 19;

        private float EstimateMinimumRotation()
        {
            float estimatedRotation = 0.0f;

            // Simulates the ease at the assumed 19-unit frame length. A duration of 1000 gives
            // 1000/19 + 1 = 53 frames, and the loop sums the per-frame speed at progress i/53.
            long numFrames = m_lMinDuration/iEstimatedFrameLength + 1;

            for (long i = 0; i < numFrames; i++)
            {
                estimatedRotation += (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, ((float)i / (float)numFrames)))*GetFrameScalar(iEstimatedFrameLength);
            }

            return estimatedRotation;
        }
    }
}
