// The bust-out wheel: in the slot game the canvas tagged "Bustout", opened when the balance cannot cover the lowest bet
// and spun by a tap anywhere; in the main menu the lobby's wheel ("BustOutCanvasLobby"), bought for the entry fee and
// spun by the bonus-game controller. Each holds the sequence (the award event and the wheel's mediator) and the dialog
// with its chasing lights, the wheel and its wedges, the tap-to-spin text and the win text with its collect button.
using System.Collections.Generic;
using BustOutModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WheelModule;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		// The wheel's wedges (two segments each, clockwise from the top) and how likely each is.
		static List<WheelModule.WedgeModel> BustOutWedges() => new List<WheelModule.WedgeModel>
		{
			BustOutWedge(1000, "Red", 30), BustOutWedge(2500, "Blue", 15), BustOutWedge(1500, "Red", 25),
			BustOutWedge(5000, "Gold", 5), BustOutWedge(2000, "Blue", 20), BustOutWedge(10000, "Gold", 5),
		};

		static WheelModule.WedgeModel BustOutWedge(long chips, string background, long weight) =>
			new WheelModule.WedgeModel { chipAward = chips, backgroundSpriteName = background, segmentCount = 2, weight = weight };

		// Up to speed, a second at full speed, then easing out onto the chosen wedge.
		static SerializedAnimationStep[] BustOutSpin() => new[]
		{
			new SerializedAnimationStep { type = ConfigKeys.ANIM_TYPE_INTERP_FOR_DURATION, duration = 500, speedFinal = 720, interpolationType = ConfigKeys.INTERP_TYPE_QUAD_IN },
			new SerializedAnimationStep { type = ConfigKeys.ANIM_TYPE_ROTATE_FOR_DURATION, duration = 1000, speed = 720 },
			new SerializedAnimationStep { type = ConfigKeys.ANIM_TYPE_EASE_OUT_TO_TARGET, duration = 1500, speedFinal = 720, targetType = ConfigKeys.TARGET_TYPE_END, interpolationType = ConfigKeys.INTERP_TYPE_QUAD_OUT, playWheelStopAudio = true },
		};

		static void SlotBustOut() => BustOutCanvas("BustOutCanvas", null, true).tag = "Bustout";

		static GameObject BustOutCanvas(string name, Transform parent, bool waitForInputToSpin)
		{
			var canvas = Obj(name, parent);
			var sequence = Obj("BustOutSequence", canvas.transform);
			var dialogObject = Obj("BustOutDialog", canvas.transform, false);
			var dialog = Add<BustOutDialog>(dialogObject);

			var lights = Obj("Lights", dialogObject.transform);
			lights.AddComponent<RectTransform>();
			var light = Prefab("Light", l => Add<WheelLightMediator>(l, new { LitImage = Add<Image>(l, new { color = new Color(1, 1, 1, 0) }) }));
			Add<LightPlacer>(lights, new { LightPrefab = light, Radius = 3f, NumberOfLights = 16 });
			var lightAnimator = Add<LightAnimator>(lights);

			var wheel = Obj("Wheel", dialogObject.transform);
			var wedge = Prefab("Wedge", w => Add<WheelModuleWedgeMediator>(w, new
			{
				BackgroundImage = Add<Image>(Obj("Background", w.transform)),
				BackgroundSprites = new[] { SpriteAsset("Red"), SpriteAsset("Blue"), SpriteAsset("Gold") },
				ChipAwardText = Add<TextMeshProUGUI>(Obj("Chips", w.transform)),
			}));
			var animator = Add<WheelModule.WheelSpinAnimator>(wheel, new
			{
				WedgePrefab = wedge,
				WheelHolder = Obj("WheelHolder", wheel.transform),
				WheelStopAudioClip = Clip("BustOutWheelStop", 0.5f),
				Wedges = BustOutWedges(),
				AnimationSteps = BustOutSpin(),
			});

			var tapToSpin = Obj("TapToSpin", dialogObject.transform, false);
			Add<TextMeshProUGUI>(tapToSpin).text = "TAP TO SPIN";
			Add<TapToSpinMediator>(tapToSpin);
			var winText = Obj("WinText", dialogObject.transform);
			Add<TextMeshProUGUI>(Obj("Shadow", winText.transform));
			var collect = Obj("Collect", winText.transform);
			Add<Button>(collect);
			OnClick(collect, dialog, "CloseBustOutDialog");

			Add<Casino_BlackJack.BJBustoutSequenceController>(sequence, new { bustOutDialog = dialog });
			Add<BustOutModuleMediator>(sequence, new
			{
				WaitForInputToSpin = waitForInputToSpin,
				ContainingDialog = dialog,
				wheelSpinAnimator = animator,
				LightAnim = lightAnimator,
				WinText = Add<TextMeshProUGUI>(winText),
				TapToSpinText = tapToSpin,
			});
			return canvas;
		}

		// The lobby's wheel button (in the lobby's HUD) and the entry-fee dialog with its backdrop.
		static void WheelSpinLobby(GameObject menu)
		{
			var hud = Obj("LobbyHud", menu.transform);
			var backdrop = Add<DialogFeeBG>(Obj("FeeDialogBG", menu.transform, false));
			var feeObject = Obj("FeeDialog", menu.transform, false);
			var fee = Add<DialogFee>(feeObject);
			var wheel = BustOutCanvas("BustOutCanvasLobby", menu.transform, false);

			var open = Obj("WheelSpinButton", hud.transform);
			Add<Button>(open);
			var lobby = Add<WheelSpinLobbyButton>(open, new { FeeDialog = fee, FeeDialogBG = backdrop, LobbyHud = hud, Wheel = wheel.GetComponentInChildren<Casino_BlackJack.BJBustoutSequenceController>() });
			OnClick(open, lobby, "OfferWheelSpin");
			foreach (var (button, method) in new[] { ("Pay", "PayFee"), ("Cancel", "CloseFeeDialog") })
			{
				var b = Obj(button, feeObject.transform);
				Add<Button>(b);
				OnClick(b, lobby, method);
			}
		}
	}
}
