/*
 * Cross-fades two canvas groups once the action runs, moving their alphas in opposite directions
 * each frame. Both groups must be assigned or nothing happens.
 */
using UnityEngine;
using System.Collections;

namespace CallaZa {

	public class AlphaBlendCanvasGroupAction : PrioritizedTransitionAction {
		[SerializeField]
		private float BlendSeconds;
		[SerializeField]
		private CanvasGroup FromCanvas;
		[SerializeField]
		private CanvasGroup ToCanvas;

		override public void DoAction() {
			if (FromCanvas != null && ToCanvas != null) {
				StartCoroutine(Blend(1f / BlendSeconds));
			}
		}

		private IEnumerator Blend(float blendSpeed) {
			while (ToCanvas.alpha < 1f) {
				float diff = blendSpeed * Time.deltaTime;
				ToCanvas.alpha += diff;
				FromCanvas.alpha -= diff;
				yield return null;
			}
			// Frame steps overshoot, so the end values are snapped to exactly 1 and 0.
			ToCanvas.alpha = 1;
			FromCanvas.alpha = 0;
		}
	}
}
