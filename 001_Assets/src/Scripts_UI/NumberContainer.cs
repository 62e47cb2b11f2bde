/*
 * Shows an integer that counts toward a target over AnimTime seconds, formatted with FormatString,
 * moving at a constant rate set whenever the target changes.
 */
using UnityEngine;

public class NumberContainer : TextContainer {
	public float CurValue { get { return curVal; } }
	private float curVal;
	private int targetVal;
	private float dVal;
	public float AnimTime = 0.5f;
	public string FormatString = "C0";

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
    {
		if (dVal != 0)
		{
			curVal += dVal * Time.deltaTime;
			if (dVal > 0 && curVal >= targetVal)
			{
				dVal = 0;
				curVal = targetVal;
			}
			else if (dVal < 0 && curVal <= targetVal)
			{
				dVal = 0;
				curVal = targetVal;
			}
			SetText(((int)curVal).ToString(FormatString));
		}
		else
		{
            // Snaps to the target whenever the shown value differs from it and no animation is
            // running.
            if (((int)curVal) != targetVal)
            {
                curVal = targetVal;
                SetText(((int)curVal).ToString(FormatString));
            }
		}
	}

	public void SetNumber(int num, bool bAnimate = true)
	{
		if (!bAnimate || AnimTime <= 0)
		{
			dVal = 0f;
			curVal = num;
			targetVal = num;
			SetText(targetVal.ToString(FormatString));
		}
		else
		{
			if (num != targetVal)
			{
				// The rate is taken from the displayed value: 10 to 110 over 0.5 seconds gives 200
				// per second. An unchanged target keeps the current rate.
				dVal = (num - curVal)/AnimTime;
			}
			targetVal = num;
		}
	}
}
