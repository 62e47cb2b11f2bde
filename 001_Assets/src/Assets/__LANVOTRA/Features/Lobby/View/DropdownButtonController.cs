/*
 * After each scene load, closes the dropdown and picks a mode: in the lobby scene it shows the
 * settings icon and a press opens the settings dialog, elsewhere it shows the dropdown icon and a
 * press toggles the dropdown; while the dropdown is open, a primary mouse release closes it after
 * a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DropdownButtonController : MonoBehaviour {

    [SerializeField] private GameObject SettingIcon;
    [SerializeField] private GameObject DropdownIcon;
	[SerializeField] private GameObject DropDown;
	[SerializeField] private DialogInterface SettingsDialog;

	private Action pressAction;

    private void OnLevelWasLoaded()
    {
        DropDown.SetActive(false);

        //set behavior and appearance based on scene
        if(SceneManager.GetActiveScene().name == Lobby.SCENE_NAME)
        {
            SettingIcon.SetActive(true);
            DropdownIcon.SetActive(false);
            pressAction = OpenSettings;
        }
        else
        {
            SettingIcon.SetActive(false);
            DropdownIcon.SetActive(true);
            pressAction = ToggleDropDown;
        }
    }

    private void Update()
    {
        if (DropDown.activeInHierarchy && Input.GetMouseButtonUp(0))
        {
            StartCoroutine(ToggleAfterDelay());
        }
    }

    private IEnumerator ToggleAfterDelay()
    {
        yield return new WaitForSeconds(0.06f);

        // Rechecked because the dropdown may have closed during the wait, and toggling then would
        // reopen it.
        if(DropDown.activeInHierarchy)
        {
            ToggleDropDown();
        }
    }
    

	private void PressAction()
	{
		if(pressAction != null)
		{
			pressAction();
		}
	}

	private void ToggleDropDown()
	{
        DropDown.SetActive(!DropDown.activeInHierarchy);
	}

    private void OpenSettings()
    {
        SettingsDialog.Show();
    }
}
