/*
 * Exposes the color of the attached SpriteRenderer, which is cached in Awake, so Color is usable
 * only afterwards.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(SpriteRenderer))]
	public class LightColorSource : MonoBehaviour {
		private SpriteRenderer Image;

		private void Awake() {
			Image = GetComponent<SpriteRenderer>();
		}

		public Color Color { get { return Image.color; } }
	}
}
