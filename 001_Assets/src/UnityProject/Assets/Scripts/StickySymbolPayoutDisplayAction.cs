/*
 * Walks every stuck-symbol position in column-then-row order. For each symbol it shows the payout
 * as text, fires its animation trigger and plays a sound, with an optional pause between symbols.
 * The action completes only after the last symbol.
 */
using System.Collections;
using UnityEngine;

namespace CallaZa {

	public class StickySymbolPayoutDisplayAction : PrioritizedTransitionAction {

		[SerializeField]
		private StickySymbol StickySymbol;

		[SerializeField]
		private string Trigger;

		[SerializeField]
		private float InterSymbolDelaySeconds;

		[SerializeField]
		private AudioSource AudioSource;
		[SerializeField]
		private AudioClip SymbolPayoutAudioClip;

		private bool complete;

		override public void DoAction() {
			complete = false;
			StartCoroutine(TriggerAnimations());
		}

		private IEnumerator TriggerAnimations() {
			StickySymbol.StuckSymbol[][] allStuck = StickySymbol.StuckSymbolsInPosition;
			StuckSymbolPayoutProperties payout = StickySymbol.GetComponent<StuckSymbolPayoutProperties>();

			int col = 0;
			while (col < allStuck.Length) {
				StickySymbol.StuckSymbol[] stuckRow = allStuck[col];
				int row = 0;
				while (row < stuckRow.Length) {
					StickySymbol.StuckSymbol stuck = stuckRow[row];

					// Empty positions are skipped with no sound and no pause.
					if (stuck == null) {
						row++;
						continue;
					}

					MultiTextMeshProxy text = stuck.Symbol.GetComponent<MultiTextMeshProxy>();
					if (text != null) {
						// N0 formats the payout with group separators and no decimals; for
						// example, 12500 becomes 12,500 in an English culture.
						text.SetText(payout.PayoutForPosition(col, row).ToString("N0"));
					}

					Animator anim = stuck.Symbol.GetComponent<Animator>();
					if (anim != null) {
						anim.SetTrigger(Trigger);
					}

					AudioSource.PlayOneShot(SymbolPayoutAudioClip);

					// With zero delay the coroutine never yields, so all symbols are handled and
					// complete is set inside DoAction.
					if (InterSymbolDelaySeconds > 0) {
						yield return new WaitForSeconds(InterSymbolDelaySeconds);
					}
					row++;
				}
				col++;
			}

			complete = true;
		}

		override public bool Complete() {
			return complete;
		}
	}
}
