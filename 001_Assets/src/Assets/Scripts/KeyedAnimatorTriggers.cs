/*
 * Fires groups of animator triggers by key. TriggerAnimatorsForKey takes the first entry whose key
 * matches and sets every trigger listed in it. An unknown key does nothing, and entries after the
 * first match with the same key are ignored.
 */
using System;
using UnityEngine;

namespace CallaZa {
	public class KeyedAnimatorTriggers : MonoBehaviour {
		[SerializeField]
		private KeyedAnimatorTrigger[] AnimatorTriggers;

		public void TriggerAnimatorsForKey(string key) {
			KeyedAnimatorTrigger found = Array.Find(AnimatorTriggers, kat => kat.Key == key);
			if(found != null) {
				Array.ForEach(found.AnimatorTriggers, at => {
					at.Animator.SetTrigger(at.Trigger);
				});
			}
		}

		[Serializable]
		private class KeyedAnimatorTrigger {
			public string Key;
			public AnimatorTrigger[] AnimatorTriggers;
		}
		[Serializable]
		private class AnimatorTrigger {
			public Animator Animator;
			public string Trigger;
		}
	}
}
