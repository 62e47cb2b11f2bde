using UnityEngine;

namespace CallaZa {
    ///<summary>
    /// An AddFreeSpinsPickAction adds a certain amount of free spins to the slot machine
    /// when the PickerBehavior picks an option.
    ///</summary>
    [RequireComponent(typeof(PickerBehavior))]
    public class AddFreeSpinsPickAction : MonoBehaviour, OnPickAction {

        [SerializeField] private FreeSpinsBehavior FreeSpins;       // Reference to the actual free spins object
        [SerializeField] private int OnPickPriority;                // Desired priority of this on pick method

        void OnPickAction.OnPick(int picked, PickerOption option, int value) {
            FreeSpins.AddFreeSpins(value);
        }

        int OnPickAction.Priority { get { return OnPickPriority; } }
    }
}
