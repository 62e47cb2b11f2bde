using UnityEngine;

namespace CallaZa {

    public class SyncFreeSpinLineCostToBaseGame : MonoBehaviour {

        // the base slot to sync with
        [SerializeField]
        private SlotBehavior BaseSlot;

        // the free spin slot
        [SerializeField]
        private SlotBehavior FreeSpin;

        public void SyncLineCosts() {
            FreeSpin.LineBet = BaseSlot.LineBet;
            FreeSpin.Lines = BaseSlot.Lines;
        }

    }
}
