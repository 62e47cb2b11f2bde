/*
 * Shows one of two objects according to an integer PlayerPrefs flag, and OnToggle flips, saves and
 * redisplays that flag.
 */
using UnityEngine;

public class PlayerprefsBoolToggle : MonoBehaviour 
{
	[SerializeField]
	private string PrefName;
	[SerializeField]
	private GameObject OnObject;
	[SerializeField]
	private GameObject OffObject;


	// Use this for initialization
	void Start () 
	{
		UpdateView();
	}
	
	/// <summary>
	/// Toggles it 
	/// </summary>
	void OnToggle()
	{
		// A missing key reads as 1, here and in UpdateView, so the flag starts in the on state.
		int PrefValue = PlayerPrefs.GetInt(PrefName, 1);
		if(PrefValue == 1)
			PlayerPrefs.SetInt(PrefName, 0);
		else 
			PlayerPrefs.SetInt(PrefName, 1);
		
		PlayerPrefs.Save();
		UpdateView();
	}

	void UpdateView()
	{
		if (PlayerPrefs.GetInt(PrefName, 1) == 1)
		{
			OnObject.SetActive(true);
			OffObject.SetActive(false);
		}
		else
		{
			OnObject.SetActive(false);
			OffObject.SetActive(true);
		}
	}
}
