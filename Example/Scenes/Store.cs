// The PersistentObjects prefab's store: the SKU catalogue (sc-stores.json), the store dialog's purchase buttons (title,
// description, image; a press buys the SKU through the store's billing, or activates an owned charm), its close and
// restore-purchases buttons; and the rate-us check's controller, which counts the launches (rate-us.json, or its own copy
// when that cannot be read).
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		const string RateUsConfig = @"{ ""rateUsPeriodDays"": 5, ""rateUsPeriodLaunchers"": 15, ""waitInGameMinutesInSeconds"": 180, ""waitForEventsCount"": 5,
	""waitingForEvents"": [""WIN""], ""neverAgainPeriod"": 14, ""gameUrl"": ""https://play.google.com/store/apps/details?id=com.wildtangent.polarbowler"" }";

		static void PersistentStore(GameObject objects, IAPDialog iapDialog)
		{
			Add<SKUManager>(objects);
			var buttons = Obj("Buttons", iapDialog.transform);
			Set(iapDialog, "PurchaseButtonPrefab", PurchaseButtonPrefab().GetComponent<PurchaseButton>());
			Set(iapDialog, "ButtonContainer", buttons.transform);
			var close = Obj("Close", iapDialog.transform);
			Add<tk2dUIItem>(close, new { sendMessageTarget = iapDialog.gameObject, SendMessageOnClickMethodName = "HideIAPDialog" });
			Add<RestorePurchaseMediator>(Obj("RestorePurchases", iapDialog.transform));
		}

		static GameObject PurchaseButtonPrefab() => Prefab("PurchaseButton", button =>
		{
			TextContainer Label(string name)
			{
				var label = Obj(name, button.transform);
				Add<tk2dTextMesh>(label);
				return Add<TextContainer>(label);
			}
			Add<PurchaseButton>(button, new { titleContainer = Label("Title"), descriptionContainer = Label("Description"), image = Add<tk2dSprite>(button) });
			Add<tk2dUIItem>(button, new { sendMessageTarget = button, SendMessageOnClickMethodName = "PurchaseButtonPressed" });
		});

		static void PersistentRateUs(GameObject objects) =>
			Add<RateUsController>(objects, new { fallbackRateUsData = new TextAsset(RateUsConfig) });
	}
}
