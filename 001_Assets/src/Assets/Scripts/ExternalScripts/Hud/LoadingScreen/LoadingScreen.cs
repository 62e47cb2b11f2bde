using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The loading screen sets itself active when it's conditions are set, and sets itself inactive when all it's conditions are met.
/// </summary>
public class LoadingScreen : MonoBehaviour 
{
	[SerializeField] private int conditions = 0;
	[SerializeField] private int completedConditions = 0;

	public event Action OnComplete;

	private void Update()
	{
		if(completedConditions >= conditions)
			Complete();
	}

	/// <summary>
	/// Scene needs to be loaded before using this.
	/// </summary>
	/// <param name="conditionsRequired">How many conditions need to be completed for the loading screen to turn off.</param>
	public void Activate(int conditionsRequired)
	{
		conditions += conditionsRequired;
		gameObject.SetActive(true);
	}

	public void ConditionCompleted()
	{
		if(conditions == 0 && completedConditions == 0)//didn't call Activate());
			return;
		
		completedConditions++;

		if(completedConditions >= conditions)
			Complete();
	}

	private void Complete()
	{
		conditions = completedConditions = 0;

		if(OnComplete != null)
			OnComplete();

		gameObject.SetActive(false);
	}
}
