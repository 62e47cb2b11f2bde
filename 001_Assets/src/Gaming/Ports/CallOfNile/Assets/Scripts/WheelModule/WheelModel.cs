/*
 * Wheel configuration: spin defaults, the wedge list and the animation steps, with helpers that
 * check segment counts, copy animation data and total the wedge weights.
 */
using System.Collections.Generic;

namespace WheelModule
{
    public class WheelModel
    {
        public int TargetSpinTime = 1500;
        public float MaxSpinSpeed = 3.0f;
        public bool SpinClockwise = true;
        public int InitialReveseTime = 100;

        public int TotalWeight;
        public int NumSegments;

        public List<WedgeModel> Wedges;
        public List<SerializedAnimationStep> AnimationConfig;

        /// <summary>
        /// Returns true only when the wedges' segment counts sum to NumSegments, so an empty list
        /// passes only when NumSegments is 0.
        /// </summary>
        public bool Validate()
        {
            int sum = 0;
            foreach (WedgeModel wedgeConfig in Wedges)
            {
                sum += (int) wedgeConfig.segmentCount;
            }

            if (sum != NumSegments)
            {
                return false;
            }

            return true;
        }

        public void InitAnimationData(SerializedAnimationStep[] animData)
        {
            // Always replaces the list, so a null array leaves an empty list rather than the
            // previous steps.
            AnimationConfig = new List<SerializedAnimationStep>();
            if (animData != null)
            {
                foreach (SerializedAnimationStep step in animData)
                {
                    AnimationConfig.Add(step);
                }
            }
        }

        /// <summary>
        /// Sums the weights fresh on each call; the TotalWeight field is not updated here.
        /// </summary>
        public int GetTotalWeight()
        {
            int totalWeight = 0;
            foreach (WedgeModel wedge in Wedges)
            {
                totalWeight += (int) wedge.weight;
            }

            return totalWeight;
        }
    }
}
