/*
 * Deactivates this component's GameObject through its private Disable method.
 */
using UnityEngine;

public class Disabler : MonoBehaviour 
{
	private void Disable() 
	{ 
		this.gameObject.SetActive(false); 
	}
}
