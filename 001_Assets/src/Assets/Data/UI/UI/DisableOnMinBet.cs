using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CallaZa {
	/// <summary>
	/// Keeps the sibling selectable interactable only while the total bet is above the minimum,
	/// checked on enable and on each bet change.
	/// </summary>
	[RequireComponent(typeof(Selectable))]
	public class DisableOnMinBet : MonoBehaviour {
		
		[SerializeField] SlotBehavior Slot;
		
		void OnEnable() {
			Slot.OnBetChanged += DisableIfMinBet;
			// Checks at once so the state is right before the first change event.
			DisableIfMinBet();
		}
		
		void OnDisable() {
			Slot.OnBetChanged -= DisableIfMinBet;
		}
		
		void DisableIfMinBet() {
			GetComponent<Selectable>().interactable = Slot.TotalBet > Slot.MinBet;
		}
	}
}
