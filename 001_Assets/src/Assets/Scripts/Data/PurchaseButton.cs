/*
 * Drives a store button for one SKU. Refresh fills the title, an optional description and the
 * image from the SKU, and chooses the press action: Activate for an owned charm, Buy otherwise.
 * Refresh runs on enable when a SKU is set, and again whenever CharmManager reports an added
 * charm, so a charm just bought turns into an activate button. PurchaseButtonPressed runs
 * whichever action was chosen last.
 */
using System;
using UnityEngine;

public class PurchaseButton : MonoBehaviour
{
	private void OnEnable()
	{
		if (this.sku != null)
		{
			this.Refresh();
		}
		// Subscribed on enable and removed on disable, so only active buttons refresh on charm
		// events.
		CharmManager.OnCharmAdded += this.OnPurchase;
	}

	private void OnDisable()
	{
		CharmManager.OnCharmAdded -= this.OnPurchase;
	}

	private void OnPurchase(Charm charm)
	{
		this.Refresh();
	}

	private void Update()
	{
	}

	public void Refresh()
	{
		if (this.sku == null)
		{
			Debug.LogError("PurchaseButton: SKU not set");
			return;
		}
		this.titleContainer.SetText(this.sku.Title);
		if (this.descriptionContainer != null)
		{
			this.descriptionContainer.SetText(this.sku.Description);
		}
		if (this.sku.Image != null)
		{
			this.image.SetSprite(this.sku.Image);
		}
		// Only SKUs of type "charms" can switch to Activate; every other type always buys.
		if (this.sku.Type == "charms" && CharmManager.IsCharmOwned(this.sku.Id))
		{
			this.pressAction = new System.Action(this.Activate);
		}
		else
		{
			this.pressAction = new System.Action(this.Buy);
		}
	}

	private void PurchaseButtonPressed()
	{
		// Until the first Refresh with a SKU, no action is set and a press does nothing.
		if (this.pressAction != null)
		{
			this.pressAction();
		}
	}

	public SKU sku { get; set; }

	[SerializeField]
	private TextContainer titleContainer;
	[SerializeField]
	private TextContainer descriptionContainer;
	[SerializeField]
	private TextContainer priceContainer;
	[SerializeField]
	private TextContainer nonSalePriceContainer;
	[SerializeField]
	private GameObject nonSaleGraphic;
	[SerializeField]
	private tk2dSprite image;
	[SerializeField]
	private GameObject rightUpsaleSticker;
	[SerializeField]
	private TextContainer rightStickerLine1;
	[SerializeField]
	private TextContainer rightStickerLine2;
	[SerializeField]
	private GameObject leftUpsaleSticker;
	[SerializeField]
	private TextContainer leftStickerLine1;
	[SerializeField]
	private TextContainer leftStickerLine2;

	private System.Action pressAction;

	private void Activate()
	{
		CharmManager.ActivateCharm(this.sku.Id, -1);
	}

	private void Buy()
	{
		Debug.Log("Purchase button hit!");
		// After a successful purchase, the reward is granted by the purchased item's id.
		StoreDialog.Instance.Purchase(this.sku.Sku, item => SKUManager.GrantSKUReward(item.id), null);
	}
}
