using UnityEngine;

// A simple component responsible for keeping the purchased spin animation from
// remaining active after the wheel resets to its production state.
public class ResetBoughtNewSpin : StateMachineBehaviour 
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("BoughtNewSpin", false);
	}
}
