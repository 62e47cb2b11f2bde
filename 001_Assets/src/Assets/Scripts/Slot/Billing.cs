/*
 * Bridges Unibiller purchase callbacks to this class's events, converting each PurchasableItem to
 * an Item. Purchase only starts a purchase by SKU; its outcome arrives later through
 * OnPurchaseComplete or OnPurchaseFailed.
 */
using System.Collections.Generic;

public class Billing
{
	public class Item
	{
		/// <summary>
		/// Stores the item's store data; the values are read-only after construction.
		/// </summary>
		public Item(string itemId, string title, decimal price, string localizedPriceString)
		{
			this.id = itemId;
			this.localizedPrice = price;
			this.localizedTitle = title;
			this.localizedPriceString = localizedPriceString;
		}
        public string id { get; private set; }
		public decimal localizedPrice
		{ get; private set; }
		public string localizedPriceString
		{ get; private set; }
		public string localizedTitle
		{ get; private set; }
	}
	public delegate void OnInitializedDelegate(bool success, List<Item> items);
	public event OnInitializedDelegate OnInitialized;
	public delegate void OnPurchaseCompleteDelegate(Item item);
	public event OnPurchaseCompleteDelegate OnPurchaseComplete;
	public delegate void OnPurchaseFailedDelegate(Item item);
	public event OnPurchaseFailedDelegate OnPurchaseFailed;
	public delegate void OnPurchaseCancelledDelegate(Item item);
	public event OnPurchaseCancelledDelegate OnPurchaseCancelled;
	public delegate void OnPurchasesRestoredDelegate(bool success);
	public event OnPurchasesRestoredDelegate OnPurchasesRestored;

	public Billing()
	{
		// Each instance adds its own handlers to the Unibiller events, and a result with no
		// subscriber is dropped.
		Unibiller.onPurchaseComplete += item => { if (OnPurchaseComplete != null) OnPurchaseComplete(ToItem(item)); };
		Unibiller.onPurchaseFailed += item => { if (OnPurchaseFailed != null) OnPurchaseFailed(ToItem(item)); };
	}

	public void Purchase(string sku)
	{
		Unibiller.initiatePurchase(sku);
	}

	/// <summary>
	/// Copies the id, title, price and price string into a new Item.
	/// </summary>
	static Item ToItem(PurchasableItem item)
	{
		return new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString);
	}
}
