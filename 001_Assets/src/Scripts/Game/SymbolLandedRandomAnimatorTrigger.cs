using System;
using UnityEngine;
using TorvoNo;

namespace CallaZa {

    [RequireComponent(typeof(ReelBehavior))]
    public class SymbolLandedRandomAnimatorTrigger : MonoBehaviour, ReelLandedAction, CompletableGameplayAction {

        // the priority for ReelLandedAction
        [SerializeField]
        private int ReelLandedPriority;

        // the symbol we are listening for
        [SerializeField]
        private uint SymbolId;

        // the animator we will invoke
        [SerializeField]
        private Animator Animator;

        // the list of triggers we can pick from
        [SerializeField]
        private string[] Triggers;

        // store the hashes for the triggers
        private int[] TriggerHashes;

        // our reel
        private ReelBehavior Reel;

        void Awake() {
            TriggerHashes = Array.ConvertAll(Triggers, Animator.StringToHash);
            Reel = GetComponent<ReelBehavior>();
        }

        int ReelLandedAction.Priority {
            get { return ReelLandedPriority; }
        }

        private static readonly System.Random Rng = new System.Random();

        public void OnReelLanded(int reel, TorvoNo.Symbol[] ss, bool slammed) {
            if (reel != Reel.ReelIndex) return;
            for (int i = 0; i < ss.Length; i++) {
                TorvoNo.Symbol s = ss[i];
                if (s.Id == SymbolId) {
                    Animator.SetTrigger(TriggerHashes[Rng.Next(TriggerHashes.Length)]);
                }
            }
        }

        bool CompletableGameplayAction.Complete {
            get { return true; }
        }
    }
}
