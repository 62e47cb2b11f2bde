/*
 * Empty marker component with no behavior of its own.
 */
using UnityEngine;

namespace CallaZa {
	public class LightAnchor : MonoBehaviour {}
}
