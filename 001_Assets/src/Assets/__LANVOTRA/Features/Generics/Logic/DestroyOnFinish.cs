/*
 * Destroys the animated GameObject once the state's normalized time reaches 1, the end of one
 * play.
 */
using UnityEngine;

public class DestroyOnFinish : StateMachineBehaviour
{
	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( stateInfo.normalizedTime >= 1f ) 
		{
			GameObject.Destroy( animator.gameObject );
		}
	}
}
