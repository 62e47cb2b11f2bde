/*
 * Shows a number counting up across all text meshes of a MultiTextMeshPro. SetText parses the
 * incoming text, and if it is an integer, a coroutine steps from StartValue to it once per frame,
 * then raises OnRollupComplete. Text that is not a number is written straight through. Text set
 * while disabled is held until OnEnable.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace CallaZa {
    
    public class DigitRollUpMultiTextMeshPro : MultiTextMeshPro {
        [SerializeField]
        private float RollUpTime = 0.5f;

        [SerializeField]
        public int StartValue;

        private Coroutine RollingCoroutine;
        private string SavedText;

        public delegate void RollupComplete();
        public event RollupComplete OnRollupComplete;

        private void OnEnable() {
            if (SavedText != null) {
                SetText(SavedText);
                SavedText = null;
            }
        }

        public override void SetText(string text) {
            if (RollingCoroutine != null) StopCoroutine(RollingCoroutine);
            if (isActiveAndEnabled) {

                int amount;
                // AllowThousands with the invariant culture accepts "1,234" but rejects signs and
                // decimals.
                bool parsed = Int32.TryParse(
                    text, NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out amount
                );
                if (parsed) {
                    RollingCoroutine = StartCoroutine(RollUpText(amount));
                } else {
                    ForAllTextMeshes(t => t.text = text);
                }
            } else {
                SavedText = text;
            }
        }

        private IEnumerator RollUpText(int targetValue) {
            int currentValue = StartValue;
            // The step splits the gap into RollUpTime/fixedDeltaTime steps, e.g. 0 to 1000 with
            // 0.02 and 0.5 gives 40.
            int increment = (int)((targetValue - currentValue) * (Time.fixedDeltaTime/RollUpTime));
            // Keeps the step at least 1; a target at or below StartValue skips the loop and is
            // shown at once.
            increment = Math.Max(increment, 1);

            while (targetValue > currentValue) {
                ForAllTextMeshes(t => t.text = currentValue.ToString("N0"));
                yield return new WaitForEndOfFrame();

                currentValue += increment;
            }
            ForAllTextMeshes(t => t.text = targetValue.ToString("N0"));
            if (OnRollupComplete != null) OnRollupComplete();
        }
    }
}
