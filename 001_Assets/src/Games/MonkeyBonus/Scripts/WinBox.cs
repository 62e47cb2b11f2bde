/*
 * Displays a win: CountToValue shows zero, then sets the value with SetNumber's default;
 * FinishCountup sets it with false.
 */
using UnityEngine;

public class WinBox : MonoBehaviour
{
    [SerializeField]
    private NumberContainer winText;

    private int winValue;

    public void CountToValue(int value) {
        winValue = value;
        winText.SetNumber(0, false);
        winText.SetNumber(winValue);
    }

    public void FinishCountup() {
        winText.SetNumber(winValue, false);
    }
}
