/*
 * Holds a spin's outcome and computes the wheel angle to stop at for the winning wedge. Both
 * setters leave FinalRotation unchanged when WinIndex is outside the wedge list, including the
 * default of -1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WheelModule
{
    public class SpinResultData
    {
        public long WinAmount = 10000;

        public int WinIndex = -1;

        public int RespinCount;

        private float m_fFinalRotation;

        private float FinalRotationPostBuffer = 3.0f;

        public float FinalRotation
        {
            get { return m_fFinalRotation; }
        }

        public void SetFinalRotationCenter(List<WheelModuleWedgeMediator> wedgeMediators)
        {
            if (WinIndex >= 0 && WinIndex < wedgeMediators.Count)
            {
                WheelModuleWedgeMediator wmw = wedgeMediators[WinIndex];
                m_fFinalRotation = wmw.RotationAroundWheel;
            }
        }

        public void SetFinalRotationRandom(List<WheelModuleWedgeMediator> wedgeMediators)
        {
            if (WinIndex >= 0 && WinIndex < wedgeMediators.Count)
            {
                WheelModuleWedgeMediator wmw = wedgeMediators[WinIndex];
                int targetPeg = Random.Range(0, wmw.NumPegs);
                // The offset centres the pegs on the wedge: 3 pegs at 10 degrees give -10, so pegs
                // 0 to 2 land at -10, 0 and +10 from the wedge rotation.
                float offset = (-wmw.NumPegs*wmw.DegreesPerSegment)/2.0f + wmw.DegreesPerSegment/2.0f;

                m_fFinalRotation = wmw.RotationAroundWheel + offset + targetPeg*wmw.DegreesPerSegment;

                //modify by a max of the buffer size as long as we have space, and randomly on each side of the peg
                float maxDelta = wmw.DegreesPerSegment - FinalRotationPostBuffer*2.0f;
                if (maxDelta > 0.0f)
                {
                    float randomDeltaFactor = Random.value*maxDelta;
                    m_fFinalRotation += (randomDeltaFactor - maxDelta/2.0f);
                }
            }
        }
    }
}
