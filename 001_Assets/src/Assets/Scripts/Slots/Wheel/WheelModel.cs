using System;
using System.Collections.Generic;

// The wheel model is intended to be loaded by an outside source such as an animator.
// It includes data which should be part of updating the wheel after initial production
// such as the duration and timing of the wheel spin animation.
public class WheelModel
{
	public int TargetSpinTime = 1500; // 1500ms or 1.5 seconds to roll the wheel until slowing down
	public float MaxSpinSpeed = 3; 
	public bool SpinClockwise = true;
	public int InitialReveseTime = 100;
	public int TotalWeight = 0;
	public int NumSegments = 0;
	public List<WedgeModel> Wedges;

	public List<Dictionary<string, System.Object>> AnimationConfig;

	public bool Validate()
	{
		int iNumSegments = 0;
		
		foreach(WedgeModel wedge in Wedges)
		{
			iNumSegments += (int)wedge.SegmentCount;
		}

		return iNumSegments == NumSegments;
	}

	public void InitAnimationData(System.Object animData)
	{
		AnimationConfig = new List<Dictionary<string, System.Object>>();

		if(animData != null)
		{
			List<System.Object> configData = animData as List<System.Object>;
			if(configData != null)
			{
				foreach(System.Object obj in configData)
				{
					if(obj is Dictionary<string, System.Object>)
					{
						AnimationConfig.Add(obj as Dictionary<string, System.Object>);
					}
				}
			}
		}
	}
	
	public int GetTotalWeight()
	{
		int total = 0;
		foreach(WedgeModel wedge in Wedges)
		{
			total += (int)wedge.Weight;
		}
		return total;
	}
}
