/*
 * Provides an empty coroutine that finishes on its first step, for callers that need an
 * IEnumerator doing nothing.
 */
using System.Collections;
using UnityEngine;

namespace CallaZa {
	public class Coroutines : MonoBehaviour {
		public static IEnumerator NoOp() {
			yield break;
		}
	}
}
