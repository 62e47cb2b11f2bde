using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	/// <summary>
	/// Pick action that makes the picked option's button non-interactable, so that option cannot be
	/// clicked again until OnEnable resets it.
	/// </summary>
	public class PickerOptionDisableInteractableAction : MonoBehaviour, OnPickAction {
		[SerializeField] int OnPickPriority;

		void OnPickAction.OnPick(int picked, PickerOption option, int value) {
			Button button = option.GetComponentInChildren<Button>();
			button.interactable = false;
		}

		int OnPickAction.Priority { get { return OnPickPriority; } }
	}
}
