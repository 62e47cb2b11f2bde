/*
 * A store dialog. Each open logs an open event to the backend, rebuilds the purchase buttons from
 * the SKUs of the chosen store, and shows the dialog if it is hidden. OpenChipstore and
 * OpenCollection choose the store.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPDialog : DialogInterface
{
	// Where the store is being opened from; sent with the open event, then cleared
	public static string OpenTag = null;

	private const string CollectionStore = "collection";

	[SerializeField]
	PurchaseButton PurchaseButtonPrefab;
	[SerializeField]
	Transform ButtonContainer;
	[SerializeField]
	float ButtonSpacing = 1.0f;

	List<PurchaseButton> m_Buttons = new List<PurchaseButton>();

	public void OpenChipstore()
	{
		Open(SKUManager.chipsToken);
	}

	public void OpenCollection()
	{
		Open(CollectionStore);
	}

	public void HideIAPDialog()
	{
		Hide();
	}

	public bool IsStoreShowing()
	{
		return gameObject.activeInHierarchy;
	}

	void Open(string store)
	{
		var eventParams = new Dictionary<string, string>();
		eventParams.Add("store", store);
		eventParams.Add("source", OpenTag == null ? "NA" : OpenTag);
		BackendFactory.GetBackendInstance().LogEvent("Store", "Open", eventParams);
		// Cleared so that a later open without a new tag is logged with source NA.
		OpenTag = null;

		// The old buttons are destroyed and the list is cleared first, so a reopen tracks only the
		// new set.
		foreach (PurchaseButton button in m_Buttons)
		{
			Destroy(button.gameObject);
		}
		m_Buttons.Clear();

		List<SKU> skus = SKUManager.GetSKUSForStore(store);
		if (skus != null && PurchaseButtonPrefab != null)
		{
			for (int i = 0; i < skus.Count; ++i)
			{
				GameObject go = Instantiate(PurchaseButtonPrefab.gameObject) as GameObject;
				// With worldPositionStays false, the prefab keeps its local layout under the new
				// parent. Without a container, the dialog itself becomes the parent.
				go.transform.SetParent(ButtonContainer != null ? ButtonContainer : transform, false);
				// Button i sits i spacings below the parent's origin: with a spacing of 1, the
				// third button is at y -2.
				go.transform.localPosition = new Vector3(0f, -i * ButtonSpacing, 0f);
				PurchaseButton button = go.GetComponent<PurchaseButton>();
				button.sku = skus[i];
				button.Refresh();
				m_Buttons.Add(button);
			}
		}

		// Show is called only when the dialog is hidden; an already open store just has its
		// buttons swapped.
		if (!IsStoreShowing())
		{
			Show();
		}
	}
}
