/*
 * Shows its spin count in a child text mesh on enable and starts that many autospins.
 */
using UnityEngine;

public class AutoSpinButton : MonoBehaviour {

    public int spinCount;
    public AutospinMenu menu;

    public void OnEnable() {
        TextMesh text = GetComponentInChildren<TextMesh>();
        if(text != null) {
            text.text = spinCount.ToString();
        }
    }

    
    public void spin() {
        menu.beginAutospin(spinCount);
    }
}
