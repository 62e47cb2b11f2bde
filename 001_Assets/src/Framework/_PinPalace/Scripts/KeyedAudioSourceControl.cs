using System;
using UnityEngine;

namespace CallaZa {
    ///<summary>
    ///     A KeyedAudioSourceControl will control AudioSources based upon a key that was sent to it. If the key 
    ///     matches one of the keys inside this control, the AudioSources inside this component will be invoked.
    ///</summary>
    public class KeyedAudioSourceControl : MonoBehaviour {

        public enum AudioSourceAction {
            Play,
            Stop,
        }

        [Serializable]
        public class KeyedSourceControl {
            public string Key;
            public AudioSourceControl[] AudioSourceControls;
        }

        [Serializable]
        public class AudioSourceControl {
            public AudioSource Source;
            public AudioSourceAction Action;
        }

        [SerializeField] private KeyedSourceControl[] KeyedAudioSourceControls;     // Key and audio source action pairings

        ///<summary>Controls the audio source components based upon a key.</summary>
        ///<param name="key">Key to search for pertaining AudioSource components.</param>
        public void ControlAudioSourcesForKey(string key) {
            // Search through the array of keyed audio source controllers for
            // any key inside that matches the input.
            KeyedSourceControl match = Array.Find(KeyedAudioSourceControls, (kasc) => { return kasc.Key == key; });

            // If a match isn't found, do nothing. If there is a match, look at each Source / Action
            // pair and perform the appropriate action.
            if (match != null) {
                Array.ForEach( match.AudioSourceControls, (asc) => { 
                    switch (asc.Action) {
                        case AudioSourceAction.Play:
                            asc.Source.Play();
                        break;

                        case AudioSourceAction.Stop:
                            asc.Source.Stop();
                        break;
                    }
                });
            }
        }
    }
}
