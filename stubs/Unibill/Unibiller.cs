// Stand-in for Unibill, the app-store billing plugin the game's Billing wraps (Unibiller, PurchasableItem): a purchase
// is answered at once, and not paid (onPurchaseFailed) unless a test's own call sets Paid.
using System;

public class PurchasableItem
{
	public PurchasableItem(string id) { Id = id; }

	public string Id { get; private set; }
	public string localizedTitle => Id;
	public decimal localizedPrice => 0m;
	public string localizedPriceString => "";
}

public static class Unibiller
{
	// Whether the store takes the payment: only a test sets it.
	public static bool Paid;

	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseFailed;

	public static void initiatePurchase(string purchasableId)
	{
		var item = new PurchasableItem(purchasableId);
		if (Paid) onPurchaseComplete?.Invoke(item);
		else onPurchaseFailed?.Invoke(item);
	}
}
