using System;
using System.Collections.Generic;

// DailySpinResult is a struct used for transfering the win result of a spin
// from the model to the wheel spin animation.
public class DailySpinResult
{
	public int RespinCount = 0;
	public long WinAmount = 10000;
	public int WinIndex = -1;

	protected float m_fFinalRotation = 0;
	public float FinalRotation {get {return m_fFinalRotation;}}

	// This rotation will end the wheel on a random segment within the winning
	// wedge's range. The last buffer value can be added to only have it spin within
	// the middle sections of the wedge where it could receive varying amounts of
	// rotational 'up-force' from the wheel's peg columns.
	protected float FinalRotationPostBuffer = 3;
	public void SetFinalRotation(List<SpinWheelWedgeMediator> wedgeMediators)
	{
		if(WinIndex >= 0 && WinIndex < wedgeMediators.Count)
		{
			SpinWheelWedgeMediator wedge = wedgeMediators[WinIndex];

			// first calculate rotation to wedge
			int iSegmentOffset = UnityEngine.Random.Range(0, wedge.NumPegs);
			float fRotationToWedge = -(wedge.NumPegs * wedge.DegreesPerSegment)/2 + (wedge.DegreesPerSegment/2);
			m_fFinalRotation = wedge.RotationAroundWheel + fRotationToWedge + (iSegmentOffset * wedge.DegreesPerSegment);

			// rotate randomly within wedge
			float fRandomRotation = wedge.DegreesPerSegment - (FinalRotationPostBuffer*2);
			if(fRandomRotation > 0)
			{
				float fRotationWithinWedge = UnityEngine.Random.value * fRandomRotation;
				m_fFinalRotation += (fRotationWithinWedge - fRandomRotation/2);
			}
		}
	}
}
