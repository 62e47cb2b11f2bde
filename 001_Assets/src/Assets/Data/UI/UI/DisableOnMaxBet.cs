using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CallaZa {
	/// <summary>
	/// Keeps the sibling selectable interactable only while the total bet is below the maximum,
	/// checked on enable and on each bet change.
	/// </summary>
	[RequireComponent(typeof(Selectable))]
	public class DisableOnMaxBet : MonoBehaviour {
		
		[SerializeField] SlotBehavior Slot;
		
		void OnEnable() {
			Slot.OnBetChanged += DisableIfMaxBet;
			// Checks at once so the state is right before the first change event.
			DisableIfMaxBet();
		}
		
		void OnDisable() {
			Slot.OnBetChanged -= DisableIfMaxBet;
		}
		
		void DisableIfMaxBet() {
			GetComponent<Selectable>().interactable = Slot.TotalBet < Slot.MaxBet;
		}
	}
}
