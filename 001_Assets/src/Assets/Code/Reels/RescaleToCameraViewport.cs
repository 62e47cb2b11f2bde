/*
 * On Awake, sizes this RectTransform to the world width and height the camera shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	[RequireComponent(typeof(RectTransform))]
	public class RescaleToCameraViewport : MonoBehaviour {
		
		[SerializeField] Camera Camera;
		
		void Awake() {
			// The bottom-left corner minus the camera position gives half extents, hence the
			// doubling.
			Vector3 viewport = this.Camera.ViewportToWorldPoint(new Vector3(0, 0)) - this.Camera.transform.position;
			RectTransform rt = GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(2 * Mathf.Abs(viewport.x), 2 * Mathf.Abs(viewport.y));
		}
	}
}
