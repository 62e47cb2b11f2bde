// Scene "SevensSlot", the casino's older slot on the Slots Creator asset: the persistent objects and the game
// controller, the chip effect's level controller, the sound players, the slot machine with its sounds, the HUD (bet,
// bet and line buttons, spin button, auto-spin menu, win box, anticipation overlays, XP bar, paytable), the jackpot
// celebration, the pick bonus with its free spins, and the rebuy award, the chip store's trigger and the
// insufficient-credits dialog.
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		// The slot's symbols by index: five that pay on lines, the scatter and the bonus.
		enum SevensSymbol { Cherry, Bar, DoubleBar, TripleBar, Seven, Scatter, Bonus }

		static void SevensSlot()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);
			InitPersistentObjects();
			Add<Game>(Obj("Game"), new { persistentObjectPrefab = PersistentObjectsPrefab() });
			SevensLevelController();
			Add<SFXPlayer>(Obj("SFXPlayer"));
			Add<BonusGameSounds>(Obj("BonusGameSounds"), new { BonusStartSound = Clip("BonusStart", 1f), BonusEndSound = Clip("BonusEnd", 1f), BonusPickSound = Clip("BonusPick", 0.3f) });

			SevensMachine();
			var jackpot = Obj("Jackpot");
			Add<Jackpot>(jackpot);
			Add<tk2dTextMesh>(Obj("Celebration", jackpot.transform)).text = "JACKPOT!";
			var jackpotListener = Add<JackpotListener>(Obj("JackpotListener"));
			SevensHud(jackpotListener);
			SevensBonus();
			SevensRebuy();
			SevensLevelUpWindow();
		}

		// The level controller's chip effect, which the HUD's wins fly with.
		static void SevensLevelController()
		{
			var controller = Obj("StandaloneLevelController");
			var chipPath = new List<Transform>();
			for (int i = 0; i < 3; i++) chipPath.Add(Obj("ChipPoint" + i, controller.transform, new Vector3(-2 + 2 * i, 3 + i, 0)).transform);
			Add<StandaloneLevelController>(controller);
			Add<StandaloneChipsFXController>(controller, new { ChipPrefab = ChipPrefab(), ChipControlPoints = chipPath, ChipControlPointsMainMenu = chipPath, ChipPrefabPositionFuzz = 0.25f });
			Add<StandaloneRulesController>(controller, new { rulesDataName = "standalone-rules" });
		}

		// Five reels of twelve stops, three rows, nine lines; bets of 1 to 25 a line. Three or more bonus symbols
		// anywhere open the pick bonus.
		static void SevensMachine()
		{
			const SevensSymbol C = SevensSymbol.Cherry, B = SevensSymbol.Bar, D = SevensSymbol.DoubleBar, T = SevensSymbol.TripleBar,
				S = SevensSymbol.Seven, X = SevensSymbol.Scatter, O = SevensSymbol.Bonus;
			var strips = new[]
			{
				new[] { C, B, O, D, C, T, B, S, C, X, D, B },
				new[] { B, C, D, O, C, B, X, T, C, S, B, D },
				new[] { C, D, B, C, X, T, O, B, S, C, D, B },
				new[] { D, C, B, S, C, O, B, D, X, C, T, B },
				new[] { C, B, T, C, D, B, X, C, O, S, B, D },
			};
			var names = new List<string>(System.Enum.GetNames(typeof(SevensSymbol)));
			var slot = Obj("Slot");
			Add<Slot>(slot, new
			{
				symbolNames = names,
				symbolPrefabs = names.ConvertAll(n => Prefab(n, symbol => Add<MeshRenderer>(symbol))),
				reelStrips = new List<int[]>(System.Array.ConvertAll(strips, s => System.Array.ConvertAll(s, x => (int)x))),
				paytable = new List<int[]> { new[] { 0, 0, 1, 3, 10, 20 }, new[] { 0, 0, 0, 5, 10, 25 }, new[] { 0, 0, 0, 10, 20, 40 }, new[] { 0, 0, 0, 15, 30, 75 }, new[] { 0, 0, 0, 50, 100, 250 }, new int[0], new int[0] },
				scatterSymbol = (int)SevensSymbol.Scatter,
				scatterPays = new[] { 0, 0, 0, 2, 10, 50 },
				bonusSymbol = (int)SevensSymbol.Bonus,
				betsPerLine = new List<SlotBetPerLine> { 1, 2, 5, 10, 25 },
			});
			var stops = new AudioClip[5];
			for (int i = 0; i < stops.Length; i++) stops[i] = Clip("ReelStop" + (i + 1), 0.2f);
			Add<SlotSounds>(slot, new
			{
				changeLinesSound = Clip("ChangeLines", 0.2f),
				changeBetSound = Clip("ChangeBet", 0.2f),
				spinReelsSound = Clip("SpinReels", 1f),
				stopReelSounds = stops,
				jackpotSound = Clip("Jackpot", 2f),
				scatterAnticipation = Clip("ScatterAnticipation", 0.5f),
				vipPointsEarned = Clip("XpEarned", 0.3f),
				vipPointsLevelUp = Clip("LevelUp", 1f),
			});
		}

		// The HUD: the bet, its buttons, the spin button, the auto-spin menu, the win box, the anticipation overlay of
		// each reel, the XP bar and the paytable with the symbols.
		static void SevensHud(JackpotListener jackpotListener)
		{
			var hud = Obj("HUD");
			var bet = Obj("Bet", hud.transform, new Vector3(0, -4, 0));
			Add<tk2dTextMesh>(bet);

			var winBox = Obj("WinBox", hud.transform, false);
			WithTriggers(Add<Animator>(winBox), "close");
			var winText = Obj("WinText", winBox.transform);
			Add<tk2dTextMesh>(winText);
			Add<WinBox>(winBox, new { winText = Add<NumberContainer>(winText, new { FormatString = "N0", AnimTime = 1f }) });

			var overlays = Obj("Anticipation", hud.transform);
			var anticipation = new GameObject[5];
			for (int i = 0; i < anticipation.Length; i++) anticipation[i] = Obj("Reel" + (i + 1), overlays.transform, false);

			var paytable = Obj("Paytable", hud.transform, new Vector3(8, 0, 0));
			var frame = Obj("Frame", paytable.transform);
			Add<MeshRenderer>(frame).sortingLayerName = "HUD";
			for (int i = 0; i < 7; i++) Add<SlotSymbolContainer>(Obj("Symbol" + i, frame.transform, new Vector3(0, 3 - i, 0)), new { SymbolNumber = i });

			var wrapper = Add<SlotUIWrapper>(hud, new
			{
				betText = Add<TextContainer>(bet),
				winBox,
				PaysDialog = Add<DialogInterface>(paytable, new { frame = frame.transform }),
				WinboxNormalPos = 0f,
				WinboxJackpotPositions = new[] { 1f, 2f, 3f },
				jackpotListener,
				SpinExpAnchor = Obj("ExpAnchor", hud.transform, new Vector3(-4, 4, 0)).transform,
				SpinChipsAnchor = Obj("ChipsAnchor", hud.transform, new Vector3(0, -2, 0)).transform,
				AnticipationOverlays = anticipation,
			});
			SevensButton(hud.transform, "BetUp", hud, "increaseBet");
			SevensButton(hud.transform, "BetDown", hud, "decreaseBet");
			SevensButton(hud.transform, "LinesUp", hud, "increaseLines");
			SevensButton(hud.transform, "LinesDown", hud, "decreaseLines");
			SevensButton(hud.transform, "MaxBet", hud, "maxBet");

			var spin = Obj("SpinButton", hud.transform, new Vector3(4, -4, 0));
			Add<SpinButton>(spin, new { SlotUI = wrapper, regularSprite = "spin", autospinSprite = "spin_auto" });
			Add<tk2dUIItem>(spin, new { sendMessageTarget = spin, SendMessageOnDownMethodName = "ButtonDown", SendMessageOnReleaseMethodName = "ButtonUp" });

			var menu = Obj("AutospinMenu", hud.transform);
			var autospin = Add<AutospinMenu>(menu);
			foreach (var count in new[] { 10, 25, 50 })
			{
				var button = SevensButton(menu.transform, "Spin" + count, null, "spin");
				Add<TextMesh>(Obj("Count", button.transform));
				Add<AutoSpinButton>(button, new { spinCount = count, menu = autospin });
			}

			LobbyLevel(hud.transform);
			LobbyExpBar(hud.transform);
		}

		// A tk2d button sending its click to the target (itself when none is given).
		static GameObject SevensButton(Transform parent, string name, GameObject target, string method)
		{
			var button = Obj(name, parent);
			Add<tk2dUIItem>(button, new { sendMessageTarget = target ?? button, SendMessageOnClickMethodName = method });
			return button;
		}

		// The pick bonus: its celebration, the dialog it opens (pick three of nine for free spins, then collect), and
		// the free spins with their overlay.
		static void SevensBonus()
		{
			var free = Obj("FreeSpinner");
			var overlay = Obj("FreeSpinOverlay", free.transform, false);
			var left = Obj("SpinsLeft", overlay.transform);
			Add<tk2dTextMesh>(left);
			Add<SlotFreeSpinner>(free, new { FreespinOverlay = overlay, SpinsRemainingLabel = Add<TextContainer>(left) });

			var button = Prefab("PickButton", pick =>
			{
				var spins = Obj("Spins", pick.transform);
				Add<tk2dTextMesh>(spins);
				Add<Animator>(pick, new { enabled = false }).AddState("Reveal", 0.5f);
				Add<BonusPickButton>(pick, new { SpinNumberContainer = Add<TextContainer>(spins) });
				Add<tk2dUIItem>(pick, new { sendMessageTarget = pick, SendMessageOnClickMethodName = "OnClick" });
			});
			var dialog = Prefab("PickBonusDialog", d =>
			{
				var frame = Obj("Frame", d.transform);
				var total = Obj("Total", frame.transform);
				Add<tk2dTextMesh>(total);
				Add<PickBonusDialog>(d, new
				{
					PickButtonPrefab = button,
					numberOfPicks = 3u,
					numberOfButtons = 9u,
					ButtonContainer = Obj("Buttons", frame.transform).transform,
					CollectButton = SevensButton(frame.transform, "Collect", d, "CollectSpins"),
					TotalText = Add<TextContainer>(total),
					Transition = Obj("Transition", d.transform, false),
					Frame = frame,
				});
			});
			var listener = Obj("BonusListener");
			var celebration = Obj("Celebration", listener.transform, false);
			Add<tk2dTextMesh>(celebration).text = "BONUS!";
			Add<BonusListener>(listener, new { bonusThreshold = 3, BonusCelebrationObject = celebration, BonusDialogPrefab = dialog, celebrationTime = 1f });
		}

		// The rebuy award (its amount falls with each rebuy), the button offering it, and the dialog shown when the
		// credits cannot cover the bet.
		static void SevensRebuy()
		{
			var award = Obj("AwardDialog", null, false);
			var frame = Obj("Frame", award.transform);
			var message = Obj("Message", frame.transform);
			Add<tk2dTextMesh>(message);
			var dialog = Add<AwardDialog>(award, new { frame = frame.transform, message = Add<TextContainer>(message) });
			SevensButton(frame.transform, "Collect", award, "Hide");

			var rebuy = Obj("RebuyManager");
			Add<RebuyManager>(rebuy, new { awardDialog = dialog });
			SevensButton(rebuy.transform, "FreeChipsButton", rebuy, "ShowAwardDialog");

			var insufficient = Obj("InsufficientCreditsDialog");
			var insufficientFrame = Obj("Frame", insufficient.transform);
			Add<tk2dTextMesh>(Obj("Message", insufficientFrame.transform)).text = "Not enough credits for this bet";
			Add<DialogInterface>(insufficient, new { frame = insufficientFrame.transform });
			Add<InsufficientCreditsDialog>(insufficient);
			SevensButton(insufficientFrame.transform, "OK", insufficient, "Hide");
		}
	}
}
