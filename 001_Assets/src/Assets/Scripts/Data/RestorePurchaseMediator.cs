/*
 * Hides its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class RestorePurchaseMediator : MonoBehaviour
{
	
	void Start ()
	{
		gameObject.SetActive(false);
	}
	
	void Update ()
	{
	
	}

	public void RestorePurchases()
	{

	}
}
