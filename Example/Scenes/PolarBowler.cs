// Scene "PolarBowler", the slot game: the balance store, the HUD with its orientation helpers and bet buttons, the
// slot machine (config, symbols, reels, paylines, spin button, payout, XP and the landing and win effects) and the
// paytable dialog with its pages.
using CallaZa;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		// The slot's symbols by id: four that pay on lines, the wild and the scatter.
		enum PolarSymbol : uint { Bear, Penguin, Seal, Fish, Wild, Scatter }
		static readonly string[] PolarSymbolNames = System.Enum.GetNames(typeof(PolarSymbol));

		static void PolarBowler()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);

			Add<BalanceStore>(Obj("BalanceStore"), new { Persistent = true });

			var hud = SlotHud();
			var mascot = Mascot();
			var slot = SlotMachine(mascot);
			BetButtons(hud, slot);
			SlotPaytable(hud, slot);
			SlotFeatures(hud, slot, mascot);
			SlotBonuses(hud, slot, mascot);
			SlotBustOut();
			SlotWidgets(camera.GetComponent<Camera>(), hud, slot);
		}

		// The HUD: scaled and moved with the screen's orientation, its sidebar only in landscape.
		static GameObject SlotHud()
		{
			var hud = Obj("HUD");
			Add<OrientationScaler>(hud, new { PortraitScale = 0.75f, LandScapeScale = 1f });
			var logo = Obj("Logo", hud.transform, new Vector3(0, 4, 0));
			Add<OrientationTranslator>(logo, new { PortraitOffset = new Vector3(0, 2, 0), LandscapeOffset = new Vector3(0, 0.5f, 0) });
			var sidebar = Obj("Sidebar", hud.transform);
			Add<OrientationDisabler>(Obj("SidebarSwitch", hud.transform), new { target = sidebar, allowedOrientation = "DISABLED_IN_PORTRAIT" });
			return hud;
		}

		// The polar bear beside the reels, whom the slot's effects and animation events cue.
		static Animator Mascot()
		{
			var mascot = Obj("Mascot", null, new Vector3(-6, 0, 0));
			var animator = WithTriggers(Add<Animator>(mascot), "Cheer", "Wave", "Look", "Nervous", "Calm", "Celebrate");
			Add<KeyedAnimatorTriggers>(mascot, new
			{
				AnimatorTriggers = new[]
				{
					new { Key = "Win", AnimatorTriggers = new[] { new { Animator = animator, Trigger = "Cheer" } } },
					new { Key = "Greet", AnimatorTriggers = new[] { new { Animator = animator, Trigger = "Wave" } } },
				}
			});
			return animator;
		}

		static GameObject SlotMachine(Animator mascot)
		{
			var slot = Obj("Slot");
			var window = Obj("Window", slot.transform);
			window.AddComponent<RectTransform>();
			var symbols = SlotSymbols();
			var reels = SlotReels(slot);
			var paylines = SlotPayLines(slot);
			var totalBet = Obj("TotalBet", slot.transform, new Vector3(0, -3, 0));
			var totalBetText = Add<TextMeshPro>(totalBet);

			Add<AudioSource>(slot);
			Add<SlotConfig>(slot, new { Config = new CallaZa.Slot { VisibleReelSymbols = new[] { 3, 3, 3, 3, 3 }, PayLines = paylines, Reels = reels } });
			var behavior = Add<SlotBehavior>(slot, new
			{
				TotalBetText = totalBetText,
				SlotWindow = window,
				Symbols = symbols,
				StartingOffsets = new[] { 0, 1, 2, 3, 4 },
				Bets = new[] { BetOf(1, 10), BetOf(3, 10), BetOf(5, 10), BetOf(5, 20), BetOf(5, 50) },
				InterReelSlamDelay = 0.05f,
			});
			Add<PayLineAnimator>(slot, new { AllPayLineTime = 2f, SinglePayLineTime = 1f, SpinStartPriority = 10, LinesWonPriority = 10, SpinCompletePriority = 10 });
			foreach (var reel in reels) Set(reel.Behavior, "Slot", behavior);

			Add<LowBalanceColorChange>(totalBet, new { Slot = behavior, LowBalanceColor = Color.red, SufficientBalanceColor = Color.white });
			var spinButton = SpinButton(slot, behavior);
			Add<SlotPayoutChipDisplay>(slot, new { ChipPrefabAnchor = Obj("ChipAnchor", slot.transform, new Vector3(0, -4, 0)).transform, AutoSpinButton = spinButton });
			Add<SlotXP>(slot, new { SpinExpAnchor = Obj("ExpAnchor", slot.transform, new Vector3(4, 4, 0)).transform, SpinStartPriority = 5 });

			LandingEffects(slot, reels, mascot);
			WinEffects(slot, behavior, mascot);
			return slot;
		}

		static Bet BetOf(int lines, int lineBet) => new Bet { Lines = lines, LineBet = lineBet };

		// Each symbol with its prefab and its payouts (multiples of the line bet) by number of matches.
		static CallaZa.Symbol[] SlotSymbols()
		{
			CallaZa.Symbol Symbol(PolarSymbol symbol, int three, int four, int five, string payoutTrigger = null) => new CallaZa.Symbol
			{
				Prefab = SymbolPrefab(symbol.ToString()),
				IsWild = symbol == PolarSymbol.Wild,
				IsScatter = symbol == PolarSymbol.Scatter,
				Payouts = new[] { SymbolPayout(3, three, payoutTrigger), SymbolPayout(4, four, payoutTrigger), SymbolPayout(5, five, payoutTrigger) },
			};
			return new[]
			{
				Symbol(PolarSymbol.Bear, 10, 25, 50), Symbol(PolarSymbol.Penguin, 5, 15, 30), Symbol(PolarSymbol.Seal, 4, 10, 20),
				Symbol(PolarSymbol.Fish, 2, 5, 10), Symbol(PolarSymbol.Wild, 20, 50, 100), Symbol(PolarSymbol.Scatter, 5, 20, 50, "OnScatterWin"),
			};
		}

		static CallaZa.Payout SymbolPayout(uint matches, int multiplier, string trigger) =>
			new CallaZa.Payout { MatchCount = matches, PayoutMultiplier = multiplier, AnimationTrigger = trigger };

		static GameObject SymbolPrefab(string name) => Prefab(name, symbol =>
			WithTriggers(Add<Animator>(symbol), "Stop", "OnSymbolLanded", "OnWinLine", "TransitionToIdle", "OnScatterWin"));

		// An animator whose controller has these triggers.
		static Animator WithTriggers(Animator animator, params string[] triggers)
		{
			foreach (var t in triggers) animator.AddParameter(t, AnimatorControllerParameterType.Trigger);
			return animator;
		}

		// Five reels with the same weighted strip; each reel's camera rig moves over the symbols laid out under its
		// anchor, and the reels stop one after another.
		static CallaZa.Reel[] SlotReels(GameObject slot)
		{
			var strip = new[] { (PolarSymbol.Bear, 2), (PolarSymbol.Penguin, 3), (PolarSymbol.Seal, 3), (PolarSymbol.Wild, 1), (PolarSymbol.Fish, 4), (PolarSymbol.Scatter, 1), (PolarSymbol.Penguin, 3), (PolarSymbol.Fish, 4) };
			var weighted = System.Array.ConvertAll(strip, s => new CallaZa.WeightedSymbol { SymbolId = (uint)s.Item1, Weight = s.Item2 });
			var parent = Obj("Reels", slot.transform);
			var reels = new CallaZa.Reel[5];
			for (int i = 0; i < reels.Length; i++)
			{
				var reel = Obj("Reel" + i, parent.transform, new Vector3(-4 + 2 * i, 0, 0));
				var anchor = Obj("Strip", reel.transform);
				Add<SymbolAnchor>(anchor);
				var camera = Obj("ReelCamera", Obj("CameraRig", anchor.transform).transform);
				Add<Camera>(camera);
				Add<AudioSource>(reel, new { playOnAwake = false });
				var behavior = Add<ReelBehavior>(reel, new
				{
					SymbolsPerSecond = 12f,
					MinimumSpinSeconds = 0.6f + 0.2f * i,
					BounceHeight = 0.25f,
					BounceSeconds = 0.1f,
					ReelCamera = camera.transform,
					symbolHeight = 1,
					LandedSound = Clip("ReelStop", 0.2f),
					SpinSound = Clip("ReelSpin", 0.5f),
					SpinDirection = "DOWN",
				});
				reels[i] = new CallaZa.Reel { WeightedSymbols = weighted, Behavior = behavior };
			}
			return reels;
		}

		// The middle row (paying both ways), then the top and bottom rows, the V and the inverted V.
		static CallaZa.PayLine[] SlotPayLines(GameObject slot)
		{
			var rows = new[] { new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 1, 2, 1, 0 }, new[] { 2, 1, 0, 1, 2 } };
			var parent = Obj("PayLines", slot.transform);
			var paylines = new CallaZa.PayLine[rows.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				var line = Obj("Line" + i, parent.transform);
				WithTriggers(Add<Animator>(line), "OnWinLine");
				paylines[i] = new CallaZa.PayLine { WindowOffsets = rows[i], PaysLeft = true, PaysRight = i == 0, Object = line };
			}
			return paylines;
		}

		// Tap to spin, tap again to slam, hold to spin automatically; auto-spin stops on a low balance (read once the win
		// is credited), a level-up or a persistent dialog.
		static CallaZa.AutoSpinButton SpinButton(GameObject slot, SlotBehavior behavior)
		{
			var spin = Obj("SpinButton", slot.transform, new Vector3(4, -3, 0));
			var image = Add<Image>(spin);
			Add<AutoSpinConfig>(spin, new
			{
				AutoSpinSprite = SpriteAsset("AutoSpin"),
				SlamSprite = SpriteAsset("Slam"),
				AutoSpinHoldSeconds = 1f,
				AutoSpinIntervalSeconds = 0.5f,
				AfterSlamDelaySeconds = 0.5f,
				AdditionalSecondsForPayoutFanfare = 1.5f,
				SpinStartPriority = 10,
				SpinCompletePriority = 0,
				PayoutPriority = 0,
				ButtonDepressedScale = 0.9f,
			});
			var button = Add<CallaZa.AutoSpinButton>(spin, new { m_TargetGraphic = image });
			OnClick(spin, behavior, "ValidateBetAndSpin");
			Add<LowBalanceDisableAutoSpin>(spin, new { Slot = behavior, SpinCompletePriority = -1 });
			Add<DisableAutoSpinOnLevelUp>(spin);
			Add<PauseAutoSpinOnPersistentDialogsShowing>(spin);
			return button;
		}

		static Sprite SpriteAsset(string name) => new Sprite { name = name };

		// Bet down, up and max, each switched off at its end of the bets.
		static void BetButtons(GameObject hud, GameObject slot)
		{
			var behavior = slot.GetComponent<SlotBehavior>();
			var panel = Obj("BetPanel", hud.transform, new Vector3(0, -4, 0));
			GameObject BetButton(string name, string method)
			{
				var button = Obj(name, panel.transform);
				Add<Button>(button);
				OnClick(button, behavior, method);
				return button;
			}
			Add<DisableOnMinBet>(BetButton("BetDown", "BetDown"), new { Slot = behavior });
			Add<DisableOnMaxBet>(BetButton("BetUp", "BetUp"), new { Slot = behavior });
			Add<DisableOnMaxBet>(BetButton("BetMax", "BetMax"), new { Slot = behavior });
		}

		// A symbol landing: its own animation and thud, and the mascot looking round at a scatter on the middle reel;
		// two scatters make the next reels spin longer, three play the scatter sequence.
		static void LandingEffects(GameObject slot, CallaZa.Reel[] reels, Animator mascot)
		{
			for (uint id = 0; id < PolarSymbolNames.Length; id++)
				Add<SymbolLandedAnimationTrigger>(slot, new { ReelLandedPriority = 10, SymbolId = id, LandedSound = id >= (uint)PolarSymbol.Wild ? Clip(PolarSymbolNames[id] + "Landed", 0.5f) : null });
			Add<SymbolLandedRandomAnimatorTrigger>(reels[2].Behavior.gameObject, new { ReelLandedPriority = 5, SymbolId = (uint)PolarSymbol.Scatter, Animator = mascot, Triggers = new[] { "Look", "Wave" } });

			var anticipation = Obj("Anticipation", slot.transform);
			var glows = new Anticipation[3];
			for (int i = 0; i < glows.Length; i++)
				glows[i] = new Anticipation { Prefab = Obj("Reel" + (i + 2), anticipation.transform, false), Duration = 1f, Speedup = 6f, ReelIndex = i + 2 };
			Add<SingleSymbolMatchAnticipation>(slot, new
			{
				SymbolId = (uint)PolarSymbol.Scatter,
				AnticipateAfterCount = 2u,
				AnticipationConfig = glows,
				AnticipationAnimationTriggers = new[] { new { Animator = mascot, AnticipationStartTrigger = "Nervous", AnticipationEndTrigger = "Calm" } },
			});

			var lights = WithTriggers(Add<Animator>(Obj("Lights", slot.transform)), "Flash");
			Add<ScatterMatchAnimatorTriggerSequence>(slot, new
			{
				SpinCompletePriority = 5,
				SymbolId = (uint)PolarSymbol.Scatter,
				MatchCountThreshold = 3,
				AnimatorTriggerSequence = new[] { new { Animator = mascot, Trigger = "Celebrate", PostTriggerDelay = 1f }, new { Animator = lights, Trigger = "Flash", PostTriggerDelay = 0.5f } },
			});
			var lever = WithTriggers(Add<Animator>(Obj("Lever", slot.transform, new Vector3(5, 0, 0))), "Pull");
			Add<SpinStartAnimatorTrigger>(slot, new { Animator = lever, Trigger = "Pull", SpinStartPriority = 5 });
		}

		// The win fanfare by payout over total bet (a win, a big win, a mega win), each with its payout text; the
		// transition out of the base game ends a fanfare that still plays.
		static void WinEffects(GameObject slot, SlotBehavior behavior, Animator mascot)
		{
			var fanfares = Obj("Fanfares", slot.transform);
			object Fanfare(string name, float threshold, float seconds)
			{
				var fanfare = Obj(name, fanfares.transform);
				var animator = WithTriggers(Add<Animator>(fanfare), "Show", "Hide");
				var amount = Obj("Amount", fanfare.transform);
				Add<TextMeshPro>(Obj("Face", amount.transform));
				Add<TextMeshPro>(Obj("Shadow", amount.transform));
				var text = Add<MultiTextMeshPro>(amount);
				Add<MultiTextMeshProxy>(fanfare, new { MultiTextMeshPro = text });
				Add<MultiTextMeshProAnimationTrigger>(fanfare, new { MultiTextMeshPro = text });
				return new
				{
					TotalBetMultiplierThreshold = threshold,
					PayoutText = text,
					FanfareAnimations = new[] { new { Animator = animator, StartTrigger = "Show", EndTrigger = "Hide" }, new { Animator = mascot, StartTrigger = "Cheer", EndTrigger = "Calm" } },
					Fanfare = Clip(name + "Fanfare", seconds),
				};
			}
			var thresholds = new[] { Fanfare("Win", 0f, 1f), Fanfare("BigWin", 5f, 3f), Fanfare("MegaWin", 20f, 5f) };
			var trigger = Add<HighestPayoutThresholdAnimationTrigger>(slot, new { AnimationTriggerThresholds = thresholds, SpinStartPriority = 5, PayoutPriority = 5, SpinCompletePriority = 5 });

			var transition = Obj("FeatureTransition", slot.transform);
			Add<StateTransition>(transition, new { From = behavior });
			Add<EndPlayingAnimationAfterDelayAction>(transition, new { Priority = 100, AnimationControl = trigger, DelayBeforeEnd = 1f });
		}

		// The paytable dialog, opened from the sidebar: a payout cell for each symbol and match count (the symbol's
		// multiple of the line bet) beside the symbol itself, over three pages.
		static void SlotPaytable(GameObject hud, GameObject slot)
		{
			var behavior = slot.GetComponent<SlotBehavior>();
			var paytable = Obj("Paytable", null, false);
			var frame = Obj("Frame", paytable.transform);
			var dialog = Add<DialogInterface>(paytable, new { frame = frame.transform, location = "CENTER" });
			var pages = new GameObject[3];
			for (int i = 0; i < pages.Length; i++) pages[i] = Obj("Page" + (i + 1), frame.transform);
			Add<PageCycler>(paytable, new { pages });

			var locations = new object[PolarSymbolNames.Length];
			for (uint id = 0; id < PolarSymbolNames.Length; id++)
			{
				var row = Obj(PolarSymbolNames[id], pages[id < (uint)PolarSymbol.Wild ? 0 : 1].transform, new Vector3(-3, 2 - 1.5f * (id % 4), 0));
				for (uint matches = 3; matches <= 5; matches++)
				{
					var cell = Obj("x" + matches, row.transform, new Vector3(matches - 1, 0, 0));
					Add<TextMeshPro>(cell);
					Add<PayoutText>(cell, new { symbolID = id, numberOfMatches = matches });
				}
				locations[id] = new { SymbolId = id, Positions = new[] { Obj("Symbol", row.transform).transform } };
			}
			Add<PopulatePaytable>(paytable, new { SymbolLocations = locations, Slot = behavior });

			foreach (var method in new[] { "Next", "Previous" })
			{
				var button = Obj(method, frame.transform);
				Add<Button>(button);
				OnClick(button, paytable.GetComponent<PageCycler>(), method);
			}
			var close = Obj("Close", frame.transform);
			Add<Button>(close);
			OnClick(close, dialog, "Hide");

			var open = Obj("PaytableButton", hud.transform.Find("Sidebar"));
			Add<Button>(open);
			OnClick(open, Add<PaytableDialog>(open, new { Paytable = dialog }), "Show");
		}
	}
}
