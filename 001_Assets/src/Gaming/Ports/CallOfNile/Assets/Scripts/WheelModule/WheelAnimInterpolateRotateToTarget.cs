using System;

namespace WheelModule
{
    /// <summary>
    /// Turns at speedInitial until the rotation left is within the distance the ease curve is
    /// estimated to cover, then eases and lands exactly on the target.
    /// </summary>
    public class WheelAnimInterpolateRotateToTarget : WheelAnimRotateToTarget
    {
        /// <summary>
        /// This assumed frame length is used only to estimate the ease distance, in the same unit
        /// as deltaT.
        /// </summary>
        private static readonly int iEstimatedFrameLength = 19;

        private float m_fInterpRotationDistance = 0;

        private bool m_bEaseOut = false;

        private float m_fNextRotation = 0;

        private float m_fPreviousProgress = -1;
        private float m_fRotationToTargetAtEaseStart = 0;

        protected float m_fSpeedFinal;
        protected float m_fSpeedInitial;
        private WheelAnimation.InterpolationDelegate m_interpFunction;

        private float m_fMinSpeedMult = 0.1f;
        private float m_fMaxSpeedMult = 1f;

        protected float m_fSpeedDelta = 1f;

        public WheelAnimInterpolateRotateToTarget(SerializedAnimationStep config, SpinResultData result)
            : base(config, result)
        {
            // The curve and the speeds must be set before CalculateInterpRotationDistance, which
            // uses both.
            m_interpFunction = GetInterpFunctionFromString(config.interpolationType);
            InterpInit(config);
            CalculateInterpRotationDistance();
        }

        protected void InterpInit(SerializedAnimationStep config)
        {
            if (config != null)
            {
                m_fSpeedInitial = Math.Abs(config.speedInitial);
                m_fSpeedFinal = Math.Abs(config.speedFinal);

                m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
            }
        }

        public override float Update(int deltaT, float curRotation)
        {
            if (m_bFirstUpdate)
            {
                if (m_bUseCurrentAsTarget)
                {
                    // A target given relative to the wheel becomes absolute, using the rotation at
                    // the first update.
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
                // Easing starts once the distance left drops below the estimated ease distance.
                // The distance left at that moment becomes the reference for progress.
                if (m_fInterpRotationDistance > m_fRotationToTarget)
                {
                    m_bEaseOut = true;
                    m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
                }

                return m_fSpeedInitial*GetFrameScalar(deltaT);
            }
        }

        protected override float GetSpeedRemaining(float rotationToTarget, int deltaT)
        {
            // Progress runs from 0 at the start of easing to 1 at the target. For example, 90 left
            // at the start and 30 left now gives 0.667.
            float progress = 1 - (rotationToTarget/m_fRotationToTargetAtEaseStart);

            // If progress goes backwards, the animation ends with one final step covering whatever
            // is left.
            if (m_fPreviousProgress > progress)
            {
                m_bComplete = true;
                return rotationToTarget*GetDirectionScalar();
            }

            m_fPreviousProgress = progress;
            m_fNextRotation = (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, progress))*GetFrameScalar(deltaT);

            // A step that would reach or pass the target is replaced by the exact distance left,
            // so the wheel stops on the target.
            if (Math.Abs(m_fNextRotation) >= rotationToTarget)
            {
                m_bComplete = true;
                return rotationToTarget*GetDirectionScalar();
            }

            return m_fNextRotation;
        }

        /// <summary>
        /// All three curves rise with progress. With speedFinal below speedInitial the delta is
        /// negative, so the wheel slows as it nears the target.
        /// </summary>
        private float ReverseLinearInterp(float speed, float progress)
        {
            return speed*CapSpeedMult(progress);
        }

        private float QuadraticOutInterp(float speed, float progress)
        {
            return speed*CapSpeedMult(progress*progress);
        }

        private float CubicOutInterp(float speed, float progress)
        {
            return speed*CapSpeedMult(progress*progress*progress);
        }

        /// <summary>
        /// The multiplier is clamped to [0.1, 1], so at least a tenth of the delta always applies.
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
        /// A missing, non-string or unknown name falls back to the linear curve.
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

        private void CalculateInterpRotationDistance()
        {
            m_fInterpRotationDistance = 0;

            // For example, a minimum duration of 950 gives 950/19 = 50 steps (integer division),
            // summing the speed at progress 0/50 through 49/50. The absolute value makes the
            // comparison with the distance left work in either direction.
            for (long i = m_lMinDuration/iEstimatedFrameLength, j = 0; j < i; j++)
            {
                m_fInterpRotationDistance += (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, ((float) j)/((float) i)))*GetFrameScalar(iEstimatedFrameLength);
            }

            m_fInterpRotationDistance = Math.Abs(m_fInterpRotationDistance);
        }
    }
}
