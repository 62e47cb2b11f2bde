/*
 * Sets the same text, or runs any action, on every TextMeshPro found under this object.
 */
using System;
using UnityEngine;
using TMPro;

namespace CallaZa {
    public class MultiTextMeshPro : MonoBehaviour {

        protected TextMeshPro[] Texts;

        void Awake() {
            // Gathered once in Awake, so children added later are not included.
            Texts = GetComponentsInChildren<TextMeshPro>();
        }

        public virtual void SetText(string text) {
            ForAllTextMeshes(t => t.text = text);
        }

        public void ForAllTextMeshes(Action<TextMeshPro> action) {
            Array.ForEach(Texts, action);
        }
    }
}
