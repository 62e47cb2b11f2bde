/*
 * Debug panel with public parameterless actions; the two connection-loss ones write a log line,
 * and the panel hides its own GameObject when it starts.
 */
using UnityEngine;

public class DebugButtons : MonoBehaviour 
{
	[SerializeField] GameObject SimulateConnectionLossButton;
	[SerializeField] GameObject EndSimulateConnectionLossButton;
	[SerializeField] PauseAndRestoreAutospinDialog ProfileDialog;
	[SerializeField] GameObject FreeSpinButton;
	[SerializeField] GameObject BonusSpinButton;

	CallaZa.SlotBehavior SlotBehavior;
	// Use this for initialization
	void Start () 
	{
		// Deactivating here hides the panel from its first frame and stops its Update calls; it
		// stays hidden until some caller activates the GameObject again.
		this.gameObject.SetActive( false );
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void ResetFTUE() 
	{
	}

	public void ClearCharms() 
	{
	}

	public void ResetDailySpin()
	{
	}

	public void ResetChipReward()
	{
	}

	public void SimulateConnectionLoss()
	{
		Debug.Log("SimulateConnectionLoss");
	}

	public void EndSimulateConnectionLoss()
	{
		Debug.Log("EndSimulateConnectionLoss");
	}

	public void IncrementReturnDays()
	{
	}

	public void DecrementReturnDays()
	{
	}

    public void DisplayLevelUp()
    {
    }

	public void DoTestSpin() 
	{ 
	}

}
