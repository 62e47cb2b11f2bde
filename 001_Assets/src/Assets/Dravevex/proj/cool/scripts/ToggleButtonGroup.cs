/*
 * Makes a set of ToggleButtons act as one choice: turning one on turns the rest off, and with
 * EnsureNotZero the last button that is on cannot be turned off. OnEnable collects the buttons,
 * hooks their OnToggled events and turns the first one on.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class ToggleButtonGroup : MonoBehaviour
{
    public List<ToggleButton> ToggleButtons;

    public bool EnsureNotZero = true;

    private void OnEnable()
    {
        if (ToggleButtons.Empty())
        {
            // An empty list in the inspector means every ToggleButton below this object.
            ToggleButtons.AddRange(this.GetComponentsInChildren<ToggleButton>());
        }
        
        foreach (ToggleButton button in ToggleButtons)
        {
            // Removing the handler before adding it keeps repeated enables from subscribing twice.
            button.OnToggled -= HandleOnToggled;
            button.OnToggled += HandleOnToggled;
        }

        if (EnsureNotZero && !ToggleButtons.Empty())
        {
            ToggleButtons[0].SetToggle(true);
        }
    }

    private void HandleOnToggled(ToggleButton btn)
    {
        if (!btn.ToggledOn)
        {
            if (EnsureNotZero)
            {
                //Don't let the player toggle it off. make sure atleast 1 is on
                bool oneOn = false;
                
                foreach (ToggleButton button in ToggleButtons)
                {
                    if (button == btn)
                    {
                        continue;
                    }

                    if (button.ToggledOn)
                    {
                        oneOn = true;
                        break;
                    }
                }

                // No other button is on, so the one just turned off is turned back on.
                if (!oneOn)
                {
                    btn.SetToggle(true);
                }
            }

            return;
        }


        foreach (ToggleButton button in ToggleButtons)
        {
            if (button != btn)
            {
                button.SetToggle(false);
            }
        }
    }
}
