/*
 * When a reel lands, fires the OnSymbolLanded animator trigger on each landed copy of the
 * configured symbol and plays an optional sound for each one. The slot maps the reel and the
 * symbol's index in the landed array to that symbol's object, and the action reports itself
 * complete at once.
 */
using UnityEngine;
using TorvoNo;

namespace CallaZa {

    [RequireComponent(typeof(SlotBehavior), typeof(AudioSource))]
    public class SymbolLandedAnimationTrigger : MonoBehaviour, ReelLandedAction, CompletableGameplayAction {

        // the priority for ReelLandedAction
        [SerializeField]
        private int ReelLandedPriority;

        // the symbol we are listening for
        [SerializeField]
        private uint SymbolId;

        // the audio clip to play when the symbol lands
        [SerializeField]
        private AudioClip LandedSound;

        private SlotBehavior Slot;
        private AudioSource AudioSource;

        void Awake() {
            Slot = GetComponent<SlotBehavior>();
            AudioSource = GetComponent<AudioSource>();
        }

        int ReelLandedAction.Priority {
            get { return ReelLandedPriority; }
        }

        /// <summary>
        /// Hashed once and shared by all instances, so SetTrigger avoids a string lookup on each
        /// landing.
        /// </summary>
        private static readonly int OnSymbolLandedHash = Animator.StringToHash("OnSymbolLanded");

        public void OnReelLanded(int reel, TorvoNo.Symbol[] ss, bool slammed) {
            for (int i = 0; i < ss.Length; i++) {
                TorvoNo.Symbol s = ss[i];
                if (s.Id == SymbolId) {
                    GameObject symObj = Slot.SymbolForPosition(reel, i);
                    Animator anim = symObj.GetComponent<Animator>();
                    anim.SetTrigger(OnSymbolLandedHash);

                    // Plays once per matching symbol, so three matches on one reel play the clip
                    // three times.
                    if (LandedSound != null) {
                        AudioSource.PlayOneShot(LandedSound);
                    }
                }
            }
        }

        /// <summary>
        /// Always true: nothing started here is waited on.
        /// </summary>
        bool CompletableGameplayAction.Complete {
            get { return true; }
        }
    }

}
