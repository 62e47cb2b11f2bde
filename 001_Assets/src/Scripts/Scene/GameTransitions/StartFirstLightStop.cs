using UnityEngine;

namespace CallaZa {
    public class StartFirstLightStop : MonoBehaviour {

        // LightStop game phase that we can call it's StartFirstRound method
        [SerializeField]
        private LightStopGamePhase LightStopPhase;

        /*
         * directly start the first light stop round
         */
        public void StartFirstLightStopRound() {
            LightStopPhase.StartFirstRound();
        }
    }
}
