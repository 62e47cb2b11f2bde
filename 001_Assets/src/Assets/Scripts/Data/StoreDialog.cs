/*
 * Runs one in-app purchase at a time through a Billing instance it owns. Purchase records the SKU
 * and the caller's callbacks. Billing's complete, failed or cancelled event for that SKU then
 * hands the result to them once. The last instance to run Awake becomes the static Instance.
 */
using UnityEngine;

public class StoreDialog : MonoBehaviour
{
	public static StoreDialog Instance { get; private set; }

	Billing m_Billing;

	// The purchase waiting for an answer from billing
	string m_PendingSku;
	Billing.OnPurchaseCompleteDelegate m_OnComplete;
	Billing.OnPurchaseFailedDelegate m_OnFail;

	void Awake()
	{
		Instance = this;
		m_Billing = new Billing();
		m_Billing.OnPurchaseComplete += PurchaseComplete;
		m_Billing.OnPurchaseFailed += PurchaseFailed;
		// A cancel goes to the same handler as a failure, so callers learn of it through onFail.
		m_Billing.OnPurchaseCancelled += PurchaseFailed;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Purchase(string sku, Billing.OnPurchaseCompleteDelegate onComplete, Billing.OnPurchaseFailedDelegate onFail)
	{
		if (m_PendingSku != null)
		{
			Debug.LogWarningFormat("StoreDialog: purchase of {0} refused, {1} is still in progress", sku, m_PendingSku);
			if (onFail != null)
			{
				// The refused caller gets onFail with a placeholder item that carries only the
				// SKU; the pending purchase's callbacks are left as they were.
				onFail(new Billing.Item(sku, null, 0, null));
			}
			return;
		}

		Debug.LogFormat("StoreDialog: purchasing {0}", sku);
		m_PendingSku = sku;
		m_OnComplete = onComplete;
		m_OnFail = onFail;
		m_Billing.Purchase(sku);
	}

	void PurchaseComplete(Billing.Item item)
	{
		// Events for a SKU other than the pending one are ignored.
		if (item.id != m_PendingSku)
		{
			return;
		}
		// The callback is taken before clearing, so the caller may start a new purchase from
		// inside it.
		Billing.OnPurchaseCompleteDelegate onComplete = m_OnComplete;
		ClearPending();
		Debug.LogFormat("StoreDialog: purchase of {0} complete", item.id);
		if (onComplete != null)
		{
			onComplete(item);
		}
	}

	void PurchaseFailed(Billing.Item item)
	{
		if (item.id != m_PendingSku)
		{
			return;
		}
		Billing.OnPurchaseFailedDelegate onFail = m_OnFail;
		ClearPending();
		Debug.LogFormat("StoreDialog: purchase of {0} not made", item.id);
		if (onFail != null)
		{
			onFail(item);
		}
	}

	void ClearPending()
	{
		m_PendingSku = null;
		m_OnComplete = null;
		m_OnFail = null;
	}
}
