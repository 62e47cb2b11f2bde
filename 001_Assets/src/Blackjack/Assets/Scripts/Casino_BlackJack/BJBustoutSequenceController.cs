/*
 * Opens and closes the bust-out dialog. When the bust-out wheel finishes a spin, it hands the win
 * amount to whoever subscribed to OnChipsAwarded, and it hears the wheel only while enabled.
 */
using System;
using UnityEngine;
using BustOutModule;
using WheelModule;

namespace Casino_BlackJack
{
    public class BJBustoutSequenceController : MonoBehaviour
    {
        [SerializeField] private BustOutDialog bustOutDialog;

        public event Action<long> OnChipsAwarded;

        private void OnEnable()
        {
            BustOutModuleMediator.OnSpinComplete += OnWheelSpinComplete;
        }

        private void OnDisable()
        {
            BustOutModuleMediator.OnSpinComplete -= OnWheelSpinComplete;
        }

        public void StartBustoutSequence()
        {
            bustOutDialog.Open();
        }

        public void ReturnToLobby()
        {
            bustOutDialog.Close();
        }

        private void OnWheelSpinComplete(SpinResultData result)
        {
            // listeners subscribe for one sequence each
            Action<long> chipsAwarded = OnChipsAwarded;
            // Clearing before the call lets a listener subscribe again from inside it for the next
            // sequence without being dropped.
            OnChipsAwarded = null;
            if (chipsAwarded != null)
            {
                chipsAwarded(result.WinAmount);
            }
        }
    }
}
