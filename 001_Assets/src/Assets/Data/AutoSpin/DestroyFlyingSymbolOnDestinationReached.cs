/*
 * Destroys this object when the sibling flying-symbol controller reports reaching its destination,
 * listening only while enabled.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(FlyingSymbolController))]
	public class DestroyFlyingSymbolOnDestinationReached : MonoBehaviour {

		void OnEnable() {
			GetComponent<FlyingSymbolController>().OnDestinationReached += DestroySelf;
		}

		void OnDisable() {
			GetComponent<FlyingSymbolController>().OnDestinationReached -= DestroySelf;
		}
		
		void DestroySelf() {
			Destroy(gameObject);
		}
	}
}
