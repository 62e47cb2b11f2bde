/*
 * Forwards SetText to a referenced MultiTextMeshPro, so one call updates all its text meshes.
 */
using UnityEngine;
using TMPro;

namespace CallaZa {
    public class MultiTextMeshProAnimationTrigger : MonoBehaviour {

        [SerializeField]
        private MultiTextMeshPro MultiTextMeshPro;

        public void SetText(string text) {
            MultiTextMeshPro.SetText(text);
        }
    }
}
