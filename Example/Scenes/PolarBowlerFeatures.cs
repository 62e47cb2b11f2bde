// Scene "PolarBowler", the slot's features: the strike meter that bears winning on a line and scatters fill, which
// opens the bonus at nine strikes; the free-spin game that four or five scatters open (a second slot with sticky
// wilds that pay at the end, and wilds that a landed bear throws); the transitions between the phases; and the debug
// buttons that force them.
using System.Collections.Generic;
using System.Linq;
using CallaZa;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		// Added to the base game (the slot, the HUD's bet buttons and the mascot).
		static void SlotFeatures(GameObject hud, GameObject slot, Animator mascot)
		{
			var behavior = slot.GetComponent<SlotBehavior>();
			var transitions = Obj("Transitions");
			var meter = StrikeMeter();
			var bonus = BonusTransition(transitions, behavior, mascot);
			StrikeCounters(slot, meter, bonus);

			Add<CanvasGroup>(slot);
			var intro = FreeSpinsIntro();
			var free = FreeSpinSlot(behavior);
			var freeSpins = free.GetComponent<FreeSpinsBehavior>();
			// the bet buttons' group, which the transitions lock while the base game is away
			var betPanel = Add<CanvasGroup>(hud.transform.Find("BetPanel").gameObject);
			var toFree = FreeSpinsTransition(transitions, behavior, freeSpins, betPanel, mascot, intro);
			var toBase = FreeSpinsEndTransition(transitions, behavior, freeSpins, betPanel, mascot);
			Add<OnCompleteStateTransition>(free, new { Transition = toBase });
			Add<SymbolMatchFreeSpinTrigger>(slot, new
			{
				SpinsPerMatch = new[] { 5, 10 },
				MatchCounts = new[] { 4u, 5u },
				SymbolId = (uint)PolarSymbol.Scatter,
				TransitionPriority = 10,
				StateTransition = toFree,
				FreeSlot = freeSpins,
				TensText = intro.transform.Find("Tens").GetComponent<MultiTextMeshPro>(),
				OnesText = intro.transform.Find("Ones").GetComponent<MultiTextMeshPro>(),
			});
			// the mascot cheers for a second before the slot leaves for another phase
			Add<TransitionPendingAnimatorTrigger>(slot, new { Animator = mascot, Trigger = "Cheer", HoldSeconds = 1f });

			Add<DebugCheats>(Obj("DebugCheats"), new { BonusGameTransition = bonus, FreeSpinTransition = toFree, ForceFreeSpinCount = true, ForcedFreeSpins = 4, FreeSpins = freeSpins });
			var buttons = Obj("DebugButtons", null, new Vector3(-7, -4, 0));
			var debug = Add<TorvoNo.TriggerDebugSpinButton>(buttons);
			void DebugButton(string name, Object target, string method, object argument = null)
			{
				var button = Obj(name, buttons.transform);
				Add<Button>(button);
				OnClick(button, target, method, argument);
			}
			DebugButton("FreeSpins", debug, "TriggerFreeSpins");
			DebugButton("Bonus", debug, "TriggerBonusGame");
			DebugButton("Strikes", meter.GetComponent<SetMeterValue>(), "MeterValue", 8);
		}

		// The strike meter: a mask slides up over the fill as strikes come in, the gauge behind it widens and changes
		// colour by bands, its sparks quicken, it glows from six strikes on and flashes full at nine.
		static MeterBehavior StrikeMeter()
		{
			var meter = Obj("StrikeMeter", null, new Vector3(7, 1, 0));
			var animator = WithTriggers(Add<Animator>(meter), "Pulse", "Glow", "Full");
			var behavior = Add<MeterBehavior>(meter);
			var mask = Obj("Mask", meter.transform, new Vector3(0, -3, 0));
			mask.AddComponent<RectTransform>().sizeDelta = new Vector2(1, 6);
			Add<SpriteRenderer>(Obj("Shine", Obj("Fill", mask.transform).transform));
			var gauge = Obj("Gauge", meter.transform);
			gauge.AddComponent<RectTransform>();
			Add<AudioSource>(meter, new { clip = Clip("MeterFill", 0.5f), loop = true, playOnAwake = false });
			Add<MeterChangeMaskSlide>(meter, new
			{
				Meter = behavior,
				FillMask = mask.transform,
				Gauge = Add<SpriteRenderer>(gauge),
				MeterMax = 9L,
				MeterZeroFillMaskYPos = -3f,
				MeterMaxFillMaskYPos = 0f,
				GaugeTransformControl = new[] { new { MeterValueThreshold = 0, GaugeWidth = 1f, GaugeX = 0f }, new { MeterValueThreshold = 3, GaugeWidth = 1.25f, GaugeX = 0.1f }, new { MeterValueThreshold = 6, GaugeWidth = 1.5f, GaugeX = 0.2f } },
				GaugeColorControl = new[] { new { MeterValueThreshold = 0, GuageColor = Color.white }, new { MeterValueThreshold = 6, GuageColor = Color.red } },
				MeterFillSpeed = 0.1f,
				MeterEmptySpeed = 100f,
			});
			Add<MeterChangeParticlePropertyAdjust>(meter, new
			{
				Particles = Add<ParticleSystem>(Obj("Sparks", meter.transform)),
				PropertyThresholds = new[] { new { MeterValueThreshold = 0, EmissionRate = 5f, ForceY = 0f, PlaybackSpeed = 1f }, new { MeterValueThreshold = 6, EmissionRate = 40f, ForceY = 3f, PlaybackSpeed = 2f } },
			});
			Add<MeterValueAnimationTrigger>(meter, new { Animator = animator, Trigger = "Glow", TriggerValue = 6, Type = "THRESHOLD" });
			Add<MeterValueAnimationTrigger>(meter, new { Animator = animator, Trigger = "Full", TriggerValue = 9, Type = "EXACT" });
			Add<SetMeterValue>(meter, new { Meter = behavior });
			return behavior;
		}

		// Each bear on a winning line is a strike, flying from its cell to the meter; three, four or five scatters
		// are one, two or three strikes. Nine strikes open the bonus.
		static void StrikeCounters(GameObject slot, MeterBehavior meter, StateTransition bonus)
		{
			var flyingBear = Prefab("FlyingBear", bear =>
			{
				Add<FlyingSymbolController>(bear, new { FlyingSpeed = 0.2f, FlyingAcceleration = 0.05f, DeflectSpeed = 0.1f });
				Add<DestroyFlyingSymbolOnDestinationReached>(bear);
			});
			Add<WinningSymbolMeterIncrement>(slot, new
			{
				SymbolId = (uint)PolarSymbol.Bear,
				Meter = meter,
				FlyingSymbolPrefab = flyingBear,
				FlyingSymbolPositions = SymbolPositions(slot, meter.gameObject),
				FlyingSymbolFinishedAnimator = meter.GetComponent<Animator>(),
				FlyingSymbolFinishedTrigger = "Pulse",
			});
			Add<ScatterMatchMeterIncrement>(slot, new
			{
				SymbolId = (uint)PolarSymbol.Scatter,
				Meter = meter,
				MatchCountIncrements = new[] { new { MatchCount = 3, Increment = 1 }, new { MatchCount = 4, Increment = 2 }, new { MatchCount = 5, Increment = 3 } },
			});
			Add<MeterValueTransitionTrigger>(slot, new { Meter = meter, TransitionValue = 9L, StateTransition = bonus });
		}

		// A marker on each cell of the window, reel by reel from the top row, where flying symbols start and land.
		static FlyingSymbolPositions SymbolPositions(GameObject slot, GameObject destination)
		{
			var parent = Obj("SymbolPositions", slot.transform);
			var cells = new List<GameObject>();
			for (int reel = 0; reel < 5; reel++)
				for (int row = 0; row < 3; row++)
					cells.Add(Obj("Reel" + reel + "Row" + row, parent.transform, new Vector3(-4 + 2 * reel, 1 - row, 0)));
			return Add<FlyingSymbolPositions>(parent, new
			{
				FlyingSymbolDestination = destination,
				ReelSymbolCounts = new List<int> { 3, 3, 3, 3, 3 },
				ReelSymbolPositions = cells,
			});
		}

		// The way to the bonus: auto-spin off, the mascot celebrates, then the game leaves for the bowling bonus (which
		// spends the strikes).
		static StateTransition BonusTransition(GameObject transitions, SlotBehavior from, Animator mascot)
		{
			var transition = Add<StateTransition>(Obj("Bonus", transitions.transform), new { From = from });
			var go = transition.gameObject;
			Add<AutoSpinDisableAction>(go, new { Priority = 100, AutoSpinButton = from.GetComponentInChildren<CallaZa.AutoSpinButton>() });
			Add<AnimatorTriggerSequenceAction>(go, new { Priority = 90, Animators = new[] { mascot }, Trigger = "Celebrate", InterTriggerDelaySeconds = 1f });
			Add<StartBowlingBonusGameAction>(go, new { Priority = -100 });
			return transition;
		}

		// The banner that tells how many free spins were won, above the screen until the transition brings it down.
		static GameObject FreeSpinsIntro()
		{
			var intro = Obj("FreeSpinsIntro", null, new Vector3(0, 20, 0));
			WithTriggers(Add<Animator>(Obj("Title", intro.transform)), "Show");
			foreach (var digit in new[] { "Tens", "Ones" }) WithTriggers(Add<Animator>(MultiText(digit, intro.transform).gameObject), "Show");
			Add<Button>(Obj("Continue", intro.transform, false));
			return intro;
		}

		// A text shown by a face and its shadow.
		static MultiTextMeshPro MultiText(string name, Transform parent)
		{
			var text = Obj(name, parent);
			Add<TextMeshPro>(Obj("Face", text.transform));
			Add<TextMeshPro>(Obj("Shadow", text.transform));
			return Add<MultiTextMeshPro>(text);
		}

		// The free-spin game: a second slot on the base game's lines, spinning on its own without a debit. A wild that
		// lands sticks until the game ends, and each stuck wild pays the total bet then (a window full of them pays 25
		// times more); a landed bear throws one to three wilds onto other cells for that spin; three or more scatters
		// add spins.
		static GameObject FreeSpinSlot(SlotBehavior baseSlot)
		{
			var free = Obj("FreeSpins", null, false);
			var window = Obj("Window", free.transform);
			window.AddComponent<RectTransform>();
			var symbols = SlotSymbols();
			symbols[(int)PolarSymbol.Wild].Prefab = StickyWildPrefab();
			symbols[(int)PolarSymbol.Bear].Prefab = Prefab("Bear", bear =>
				WithTriggers(Add<Animator>(bear), "Stop", "OnSymbolLanded", "OnWinLine", "TransitionToIdle", "Throw"));
			var reels = SlotReels(free);
			// strips of their own: the wild among plain symbols, apart from the scatter and the bear, which only the
			// middle reel carries
			for (int i = 0; i < reels.Length; i++)
			{
				var strip = new[] { (PolarSymbol.Wild, 2), (PolarSymbol.Fish, 4), (PolarSymbol.Penguin, 3), (PolarSymbol.Seal, 3), (i == 2 ? PolarSymbol.Bear : PolarSymbol.Fish, 2), (PolarSymbol.Scatter, 1), (PolarSymbol.Penguin, 3), (PolarSymbol.Fish, 4) };
				reels[i].WeightedSymbols = System.Array.ConvertAll(strip, s => new CallaZa.WeightedSymbol { SymbolId = (uint)s.Item1, Weight = s.Item2 });
			}
			var paylines = SlotPayLines(free);
			Add<AudioSource>(free, new { clip = Clip("FreeSpinsMusic", 30f), loop = true, playOnAwake = false });
			Add<CanvasGroup>(free, new { alpha = 0f });
			Add<SlotConfig>(free, new { Config = new CallaZa.Slot { VisibleReelSymbols = new[] { 3, 3, 3, 3, 3 }, PayLines = paylines, Reels = reels } });
			var freeSpins = Add<FreeSpinsBehavior>(free, new { FreeSpinsRemainingText = Add<TextMeshPro>(Obj("Remaining", free.transform, new Vector3(0, 3, 0))) });
			// the inspector lists the free-spin phase above the slot it requires: it is the object's GamePhase
			Object.DestroyImmediate(free.GetComponent<SlotBehavior>());
			var behavior = Add<SlotBehavior>(free, new
			{
				TotalBetText = Add<TextMeshPro>(Obj("TotalBet", free.transform, new Vector3(0, -3, 0))),
				SlotWindow = window,
				Symbols = symbols,
				StartingOffsets = new[] { 0, 1, 2, 3, 4 },
				Bets = new[] { BetOf(5, 50) },
			});
			foreach (var reel in reels) Set(reel.Behavior, "Slot", behavior);
			Add<PayLineAnimator>(free, new { AllPayLineTime = 2f, SinglePayLineTime = 1f });

			var sticky = Add<StickySymbol>(free, new
			{
				SymbolId = (uint)PolarSymbol.Wild,
				SpinResultPriority = 10,
				SpinCompletePriority = 5,
				PersistBehavior = "PersistForever",
				UnstickOnDisable = true,
				StuckSymbolZOffset = -1f,
				MaxPersists = 2,
				LandedSound = Clip("WildStuck", 0.5f),
			});
			var fanfares = Obj("Fanfares", free.transform);
			var calculation = Add<StuckSymbolFreeSpinPayoutCalculation>(free, new
			{
				StuckSymbolTotalBetMultiplier = 1f,
				BlackoutBonusTotalBetMultiplier = 25f,
				BaseFanfare = StuckWildsFanfare(fanfares, "StuckWilds", behavior),
				BlackoutFanfare = StuckWildsFanfare(fanfares, "Blackout", behavior),
			});
			foreach (var perWild in free.GetComponentsInChildren<FreeSpinStickySymbolPayoutText>(true)) Set(perWild, "StuckSymbolPayout", calculation);
			Add<SetStickySymbolPayoutTextOnLanded>(free, new { StickySymbol = sticky, PayoutText = MultiText("WildValue", free.transform) });
			Add<ScatterMatchAdditionalSpinAction>(free, new
			{
				SymbolId = (uint)PolarSymbol.Scatter,
				SpinsPerMatch = new[] { new { MatchCount = 3, Spins = 3 }, new { MatchCount = 4, Spins = 5 }, new { MatchCount = 5, Spins = 10 } },
				SpinCompletePriority = 10,
			});

			Add<RandomSymbolsBehavior>(free, new
			{
				SpinResultTransformPriority = 5,
				TriggeringSymbolId = (uint)PolarSymbol.Bear,
				TriggeringSymbolAnimatorTrigger = "Throw",
				SpawnedSymbolId = (uint)PolarSymbol.Wild,
				IgnoredSymbolIds = new[] { (int)PolarSymbol.Bear, (int)PolarSymbol.Wild, (int)PolarSymbol.Scatter },
				SymbolWeights = new[] { new { RandomSymbolCount = 1, Weight = 3 }, new { RandomSymbolCount = 2, Weight = 2 }, new { RandomSymbolCount = 3, Weight = 1 } },
				ReelWeights = new[] { new { ReelIndex = 0, Weight = 1 }, new { ReelIndex = 1, Weight = 2 }, new { ReelIndex = 2, Weight = 5 }, new { ReelIndex = 3, Weight = 4 }, new { ReelIndex = 4, Weight = 3 } },
			});
			Add<SetupSpawnedFlyingSymbols>(free, new { FlyingSymbolPositions = SymbolPositions(free, null) });
			Add<SingleSpinFlyingSymbolOverride>(free);

			Add<SlotPayoutChipDisplay>(free, new { ChipPrefabAnchor = Obj("ChipAnchor", free.transform, new Vector3(0, -4, 0)).transform });
			Add<OnCompleteSetFreeSpinsText>(free, new { FreeSpins = freeSpins, FreeSpinsText = Add<TextMeshPro>(Obj("Status", free.transform, new Vector3(0, 4, 0))), TextFormat = "{0} FREE SPINS LEFT" });
			var sync = Add<SyncFreeSpinLineCostToBaseGame>(free, new { BaseSlot = baseSlot, FreeSpin = behavior });

			// spins on its own once shown; each spin takes the base game's bet again
			var spin = Obj("SpinButton", free.transform, new Vector3(4, -3, 0));
			var image = Add<Image>(spin);
			Add<AutoSpinConfig>(spin, new
			{
				AutoSpinSprite = SpriteAsset("AutoSpin"),
				SlamSprite = SpriteAsset("Slam"),
				AutoSpinHoldSeconds = 1f,
				ForceAutoSpin = true,
				AutoSpinIntervalSeconds = 0.5f,
				AfterSlamDelaySeconds = 0.5f,
				AdditionalSecondsForPayoutFanfare = 1f,
				ButtonDepressedScale = 0.9f,
			});
			Add<CallaZa.AutoSpinButton>(spin, new { m_TargetGraphic = image });
			OnClick(spin, sync, "SyncLineCosts");
			OnClick(spin, freeSpins, "Spin");
			return free;
		}

		// The wild of the free-spin game: it sticks, shows what it pays, and flies in when a bear throws it.
		static GameObject StickyWildPrefab() => Prefab("Wild", wild =>
		{
			var animator = WithTriggers(Add<Animator>(wild), "Stop", "OnSymbolLanded", "OnWinLine", "TransitionToIdle", "StartFlying", "ShowPayout");
			animator.AddParameter("SymbolStuck", AnimatorControllerParameterType.Bool);
			foreach (var curve in new[] { "XProgress", "YProgress", "XOffset", "YOffset" }) animator.AddParameter(curve, AnimatorControllerParameterType.Float);
			Add<ScalingAnimatedFlyingSymbol>(wild, new { StartFlyingTrigger = "StartFlying", StartingLayer = "UI", FinalLayer = "Default", FlyingZOffset = -2, FinalZOffset = -1 });
			Add<MultiTextMeshProxy>(wild, new { MultiTextMeshPro = MultiText("Value", wild.transform) });
		});

		// A payout fanfare of the free-spin game: the total, the stuck wilds, what each pays (the blackout's also the
		// base and the bonus), and the Continue button.
		static GameObject StuckWildsFanfare(GameObject fanfares, string name, SlotBehavior slot)
		{
			var fanfare = Obj(name, fanfares.transform);
			WithTriggers(Add<Animator>(fanfare), "OnEnable", "OnDisable");
			Add<AudioSource>(fanfare, new { clip = Clip(name + "Fanfare", 3f), playOnAwake = false });
			var perWild = Obj("PerWild", fanfare.transform);
			Add<TextMeshPro>(perWild);
			Add<FreeSpinStickySymbolPayoutText>(perWild, new { Slot = slot });
			var fields = new
			{
				TotalPayoutText = MultiText("Amount", fanfare.transform),
				StuckCountText = MultiText("Count", fanfare.transform),
				ContinueButton = Add<Button>(Obj("Continue", fanfare.transform)),
			};
			if (name != "Blackout") Add<StuckSymbolFreeSpinFanfare>(fanfare, fields);
			else
			{
				var blackout = Add<BlackoutStuckSymbolFreeSpinFanfare>(fanfare, fields);
				Set(blackout, "BaseText", MultiText("Base", fanfare.transform));
				Set(blackout, "BlackoutText", MultiText("Bonus", fanfare.transform));
			}
			return fanfare;
		}

		// Into the free spins: the base game stops and locks, the banner drops with the number of spins won and waits
		// for Continue; then the free-spin game fades in over the base game with the base bet, the mascot steps
		// aside and the music plays.
		static StateTransition FreeSpinsTransition(GameObject transitions, SlotBehavior from, FreeSpinsBehavior to, CanvasGroup betPanel, Animator mascot, GameObject intro)
		{
			var transition = Add<StateTransition>(Obj("FreeSpins", transitions.transform), new { From = from, To = to });
			var go = transition.gameObject;
			var audio = Add<AudioSource>(go);
			var spinButton = from.GetComponentInChildren<CallaZa.AutoSpinButton>();
			var free = to.gameObject;
			Add<AutoSpinDisableAction>(go, new { Priority = 100, AutoSpinButton = spinButton });
			Add<SetSetlectableInteractableTransitionAction>(go, new { Priority = 95, Selectable = spinButton, Interactable = false });
			Add<SetCanvasGroupInteractableAction>(go, new { Priority = 90, CanvasGroup = betPanel, Interactable = false });
			Add<OneShotAudioClipAction>(go, new { Priority = 85, AudioSource = audio, AudioClip = Clip("FreeSpinsSting", 1f) });
			Add<SetLocalPositionAction>(go, new { Priority = 80, ToPosition = intro.transform, NewLocalPosition = Vector3.zero });
			Add<AnimatorTriggerSequenceAction>(go, new
			{
				Priority = 75,
				Animators = new[] { "Title", "Tens", "Ones" }.Select(n => intro.transform.Find(n).GetComponent<Animator>()).ToArray(),
				Trigger = "Show",
				InterTriggerDelaySeconds = 0.3f,
				Audio = audio,
				OneShotTriggerSound = Clip("BannerDing", 0.2f),
			});
			Add<WaitingForUserInputTransitionAction>(go, new { Priority = 70, continueButton = intro.transform.Find("Continue").GetComponent<Button>() });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 60, TargetGameObject = free, SetTargetActive = true });
			Add<FreeSpinLineCostForwardAction>(go, new { Priority = 58, BaseSlot = from, FreeSpin = free.GetComponent<SlotBehavior>() });
			foreach (Transform fanfare in free.transform.Find("Fanfares"))
				Add<SetObjectActiveTransitionAction>(go, new { Priority = 56, TargetGameObject = fanfare.gameObject, SetTargetActive = false });
			Add<AlphaBlendCanvasGroupAction>(go, new { Priority = 50, PostActionDelay = 0.5f, BlendSeconds = 0.5f, FromCanvas = from.GetComponent<CanvasGroup>(), ToCanvas = free.GetComponent<CanvasGroup>() });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 45, TargetGameObject = from.gameObject, SetTargetActive = false });
			Add<SetLocalPositionAction>(go, new { Priority = 40, ToPosition = intro.transform, NewLocalPosition = intro.transform.localPosition });
			Add<SetLocalPositionAction>(go, new { Priority = 35, ToPosition = mascot.transform, NewLocalPosition = new Vector3(-7, -2, 0) });
			Add<AudioSourceControlAction>(go, new { Priority = 30, AudioSource = free.GetComponent<AudioSource>(), Action = "Play" });
			return transition;
		}

		// Back to the base game when the free spins are done: each stuck wild shows what it pays, the fanfare waits
		// for Continue, the payout is credited with its chips; then the base game fades back in and unlocks.
		static StateTransition FreeSpinsEndTransition(GameObject transitions, SlotBehavior to, FreeSpinsBehavior from, CanvasGroup betPanel, Animator mascot)
		{
			var transition = Add<StateTransition>(Obj("FreeSpinsEnd", transitions.transform), new { From = from, To = to });
			var go = transition.gameObject;
			var free = from.gameObject;
			Add<StickySymbolPayoutDisplayAction>(go, new
			{
				Priority = 100,
				StickySymbol = free.GetComponent<StickySymbol>(),
				Trigger = "ShowPayout",
				InterSymbolDelaySeconds = 0.2f,
				AudioSource = Add<AudioSource>(go),
				SymbolPayoutAudioClip = Clip("WildPays", 0.2f),
			});
			Add<FreeSpinsShowFanfareAction>(go, new { Priority = 90, FreeSpins = from });
			Add<FreeSpinsPayoutAction>(go, new { Priority = 85, FreeSpins = from, FlyingChipsAnchor = free.transform.Find("ChipAnchor") });
			foreach (Transform fanfare in free.transform.Find("Fanfares"))
				Add<SetObjectActiveTransitionAction>(go, new { Priority = 80, TargetGameObject = fanfare.gameObject, SetTargetActive = false });
			Add<AudioSourceControlAction>(go, new { Priority = 70, AudioSource = free.GetComponent<AudioSource>(), Action = "Stop" });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 65, TargetGameObject = to.gameObject, SetTargetActive = true });
			Add<AlphaBlendCanvasGroupAction>(go, new { Priority = 60, PostActionDelay = 0.5f, BlendSeconds = 0.5f, FromCanvas = free.GetComponent<CanvasGroup>(), ToCanvas = to.GetComponent<CanvasGroup>() });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 55, TargetGameObject = free, SetTargetActive = false });
			Add<ResetFreeSpinsAction>(go, new { Priority = 50, FreeSpins = from });
			Add<SetLocalPositionAction>(go, new { Priority = 45, ToPosition = mascot.transform, NewLocalPosition = mascot.transform.localPosition });
			Add<SetSetlectableInteractableTransitionAction>(go, new { Priority = 40, Selectable = to.GetComponentInChildren<CallaZa.AutoSpinButton>(), Interactable = true });
			Add<SetCanvasGroupInteractableAction>(go, new { Priority = 35, CanvasGroup = betPanel, Interactable = true });
			return transition;
		}
	}
}
