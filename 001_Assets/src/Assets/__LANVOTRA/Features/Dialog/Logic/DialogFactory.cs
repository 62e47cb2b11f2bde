/*
 * Single scene instance that spawns dialogs from serialized prefabs, stacks each new one along z
 * and counts those open; each dialog's hide action runs the caller's callback, then Dispose, which
 * decrements the count and destroys it.
 */
using System;
using UnityEngine;

public class DialogFactory : MonoBehaviour
{
	public static DialogFactory Instance { get; private set; }

	public enum DialogType
	{
		DLG_NETWORK_ERROR = 0,
		DLG_DOWNLOAD_ERROR,
		DLG_NEW_VERSION,
		DLG_SWRVEBLOCKER,
	}

	//PROPERTIES
	[SerializeField] private DialogInterface[] dialogPrefabs;

	private int ActiveDialogs = 0;
	private const int LAYER_SIZE = 5;

	// Use this for initialization
	void Awake()
	{
		if( Instance != null )
		{
			Debug.LogError("blah");
			Destroy( this );
			return;
		}
		Instance = this;
	}

	public GameObject ShowDialog(DialogType type, Action ShowAction = null, Action HideAction = null)
	{
		// Enum values index the array, so prefab order must match DialogType order.
		if((int)type >= dialogPrefabs.Length)
		{
			Debug.LogError("DialogFactory: Missing prefab for :" + type);
			return null;
		}

		GameObject dialog = Instantiate(dialogPrefabs[(int)type].gameObject, dialogPrefabs[(int)type].transform.position, dialogPrefabs[(int)type].transform.rotation);
		dialog.transform.SetParent(this.transform, true);

		Vector3 pos = dialog.transform.position;
		// With two dialogs open, the third is placed 10 units lower in z than its prefab.
		pos.z -= (LAYER_SIZE * ActiveDialogs);
		dialog.transform.position = pos;

		DialogInterface diag = dialog.GetComponent<DialogInterface>();
		diag.showAction = ShowAction;
		diag.hideAction = () => 
		{
			if(HideAction != null)
			{
				HideAction();
			}
			Dispose(dialog);
		};

		diag.Show();

		ActiveDialogs++;

		return dialog;
	}

	public void Dispose(GameObject dialog)
	{
		if(ActiveDialogs <= 0)
		{
			Debug.LogError("DialogFactory: Trying to dispose dialog when none remain");
		}
		// Clamping keeps the count at zero when Dispose outnumbers shown dialogs.
		ActiveDialogs = Mathf.Max(ActiveDialogs - 1, 0);
		Destroy(dialog);
	}

}
