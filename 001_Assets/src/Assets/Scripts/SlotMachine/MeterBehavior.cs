/*
 * Keeps a strike count that writes through to PlayerData.Strikes on every set, raising
 * OnMeterChanged first.
 */
using UnityEngine;

namespace CallaZa
{
    public class MeterBehavior : MonoBehaviour
    {
        public delegate void MeterChanged();
        public event MeterChanged OnMeterChanged;

        [SerializeField]
        private long value;

        public long Value 
        { 
            set
            {
                this.value = value;

                if (OnMeterChanged != null)
                    OnMeterChanged();
                
                // Runs after the event, so listeners that read PlayerData.Strikes still see the
                // old count.
                PlayerDataController.Instance.PlayerData.Strikes = this.value;

            } 
            get 
            { 
                return this.value; 
            } 
        }

        private void OnEnable()
        {
            // Reloads from player data directly into the field, bypassing the setter, so no change
            // event fires.
            value = PlayerDataController.Instance.PlayerData.Strikes;
        }
    }
}
