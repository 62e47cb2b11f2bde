/*
 * Hides the scoreboard and pin viewer each time this object is enabled. EnableBowling logs a
 * bonus-game trigger event, shows both objects and resets the SlingshotBowling.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(SlingshotBowling))]
	public class SlingshotBowlingInitialization : MonoBehaviour {
		[SerializeField]
		private GameObject MainScoreboad;
		[SerializeField]
		private GameObject PinViewer;

		private SlingshotBowling Bowling;

		private void Awake() {
			Bowling = GetComponent<SlingshotBowling>();
		}
		private void OnEnable() {
			MainScoreboad.SetActive(false);
			PinViewer.SetActive(false);
		}

		public void EnableBowling() {
			BackendFactory.GetBackendInstance().LogEvent("BonusGame", "TriggerGame", null);
			MainScoreboad.SetActive(true);
			PinViewer.SetActive(true);
			Bowling.Reset();
		}
	}
}
