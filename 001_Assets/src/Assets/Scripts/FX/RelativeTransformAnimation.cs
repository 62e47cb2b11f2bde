/*
 * On Awake, reads the layer 0 clip info of an attached Animator, if one is present.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RelativeTransformAnimation : MonoBehaviour
{
	void Awake()
	{
		Animator animation = GetComponent<Animator>();
		if(animation != null)
		{
			animation.GetCurrentAnimatorClipInfo(0);
		}
	}

	void Update()
	{
	}
}
