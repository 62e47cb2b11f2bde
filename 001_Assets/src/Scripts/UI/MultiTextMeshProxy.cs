/*
 * Passes each string through to a referenced MultiTextMeshPro, which writes it to every child
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using TorvoNo;

namespace CallaZa {
    public class MultiTextMeshProxy : MonoBehaviour {

        [SerializeField]
        private MultiTextMeshPro MultiTextMeshPro;

        public void SetText(string text) {
            MultiTextMeshPro.SetText(text);
        }
    }
}
