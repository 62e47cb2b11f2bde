/*
 * Pick action that sets an inspector-named trigger on the picked option's Animator, ordered among
 * actions by OnPickPriority.
 */
using UnityEngine;

namespace CallaZa {
	public class PickerOptionAnimatorTriggerAction : MonoBehaviour, OnPickAction {
		[SerializeField] string Trigger;
		[SerializeField] int OnPickPriority;

		void OnPickAction.OnPick(int picked, PickerOption option, int value) {
			option.GetComponent<Animator>().SetTrigger(Trigger);
		}

		int OnPickAction.Priority { get { return OnPickPriority; } }
	}
}
