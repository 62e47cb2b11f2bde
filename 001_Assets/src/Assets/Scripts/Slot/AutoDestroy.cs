/*
 * Destroys its game object DestroyTime seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	[SerializeField]
	private float DestroyTime = 0.0f;
	// Use this for initialization
	void Start () 
	{
		GameObject.Destroy(this.gameObject, DestroyTime);
	}
}
