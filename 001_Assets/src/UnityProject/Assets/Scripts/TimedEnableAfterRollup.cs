/*
 * Each time the sibling digit roll-up finishes, enables the listed objects, waits EnabledSeconds,
 * then disables them again.
 */
using UnityEngine;
using System.Collections;

namespace CallaZa {
	[RequireComponent(typeof(DigitRollUpMultiTextMeshPro))]
	public class TimedEnableAfterRollup : MonoBehaviour {

		[SerializeField]
		private GameObject[] ToEnable;
		[SerializeField]
		private float EnabledSeconds;

		/// <summary>
		/// The handler is hooked only while this component is enabled, so a disabled component
		/// ignores completions.
		/// </summary>
		void OnEnable() {
			GetComponent<DigitRollUpMultiTextMeshPro>().OnRollupComplete += EnableObjects;
		}

		void OnDisable() {
			GetComponent<DigitRollUpMultiTextMeshPro>().OnRollupComplete -= EnableObjects;
		}

		void EnableObjects() {
			// A second completion during the wait starts another timer, and the earlier timer
			// still disables the objects when it ends.
			StartCoroutine(EnableObjectsTimer());
		}

		private IEnumerator EnableObjectsTimer() {
			System.Array.ForEach(ToEnable, go => {
				go.SetActive(true);
				return;
			});
			yield return new WaitForSeconds(EnabledSeconds);
			System.Array.ForEach(ToEnable, go => {
				go.SetActive(false);
				return;
			});
		}

	}
}
