/*
 * Holds the local position at its Awake value plus a serialized offset, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PositionOffset : MonoBehaviour
{

	[SerializeField]
	private Vector3 _offset = Vector3.zero;

	private Vector3 StartPosition;

	void Awake()
	{
		StartPosition = transform.localPosition;
	}

	void Update()
	{
		transform.localPosition = StartPosition + _offset;
	}
}
