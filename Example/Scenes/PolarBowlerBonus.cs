// Scene "PolarBowler", the bonus rounds that landings (and the debug buttons) open from the base game: the light-stop
// board (three rounds of running lights, each stopped by the player on a light whose tier pays; the third round's tier
// multiplies the first two) and the picker (two picks among five hidden free-spin amounts, then the free-spin game).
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
		// Added to the base game, after its features.
		static void SlotBonuses(GameObject hud, GameObject slot, Animator mascot)
		{
			var behavior = slot.GetComponent<SlotBehavior>();
			GameObject Root(string name) => slot.scene.GetRootGameObjects().First(g => g.name == name);
			var transitions = Root("Transitions");
			var betPanel = hud.transform.Find("BetPanel").GetComponent<CanvasGroup>();
			var board = LightStopBoard(behavior, mascot);
			var lightStop = board.GetComponentInChildren<LightStopGamePhase>(true);
			var freeSpins = Root("FreeSpins").GetComponent<FreeSpinsBehavior>();
			var picker = Picker(freeSpins);

			var toLightStop = BonusEntry(transitions, "LightStop", behavior, lightStop, board, betPanel);
			Add<StartFirstLightStopRoundAction>(toLightStop.gameObject, new { Priority = 70, LightStopPhase = lightStop });
			var back = BonusExit(transitions, "LightStopEnd", lightStop, behavior, board, betPanel);
			Add<LightStopPayoutAction>(back.gameObject, new { Priority = 100, PostActionDelay = 1.5f, LightStopPhase = lightStop, SpawnChipsAnchor = board.transform.Find("ChipAnchor") });
			Add<OnCompleteStateTransition>(lightStop.gameObject, new { Transition = back });

			var toPicker = BonusEntry(transitions, "Picker", behavior, picker.GetComponent<PickerBehavior>(), picker, betPanel);
			Add<OnCompleteStateTransition>(picker, new { Transition = PickerEnd(transitions, picker, freeSpins, behavior, mascot) });

			// wilds on four or five reels open the light-stop, scatters on three the picker; the free spins (four or five
			// scatters) and the strike meter's bonus go first
			Add<SymbolMatchTransitionTrigger>(slot, new { TransitionPriority = -5, SymbolId = (uint)PolarSymbol.Wild, MatchCounts = new[] { 4u, 5u }, StateTransition = toLightStop });
			Add<SymbolMatchTransitionTrigger>(slot, new { TransitionPriority = -10, SymbolId = (uint)PolarSymbol.Scatter, MatchCounts = new[] { 3u }, StateTransition = toPicker });

			var buttons = Root("DebugButtons");
			foreach (var transition in new[] { toLightStop, toPicker })
			{
				var button = Obj(transition.name, buttons.transform);
				Add<Button>(button);
				OnClick(button, transition, "Transition");
			}
		}

		// Into a bonus round: auto-spin off, the spin button and the bets locked, the round shown.
		static StateTransition BonusEntry(GameObject transitions, string name, SlotBehavior from, GamePhase to, GameObject round, CanvasGroup betPanel)
		{
			var transition = Add<StateTransition>(Obj(name, transitions.transform), new { From = from, To = to });
			var go = transition.gameObject;
			var spinButton = from.GetComponentInChildren<CallaZa.AutoSpinButton>();
			Add<AutoSpinDisableAction>(go, new { Priority = 100, AutoSpinButton = spinButton });
			Add<SetSetlectableInteractableTransitionAction>(go, new { Priority = 95, Selectable = spinButton, Interactable = false });
			Add<SetCanvasGroupInteractableAction>(go, new { Priority = 90, CanvasGroup = betPanel, Interactable = false });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 80, TargetGameObject = round, SetTargetActive = true });
			return transition;
		}

		// Back to the base game: the round hidden, the spin button and the bets unlocked.
		static StateTransition BonusExit(GameObject transitions, string name, GamePhase from, SlotBehavior to, GameObject round, CanvasGroup betPanel)
		{
			var transition = Add<StateTransition>(Obj(name, transitions.transform), new { From = from, To = to });
			var go = transition.gameObject;
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 90, TargetGameObject = round, SetTargetActive = false });
			Add<SetSetlectableInteractableTransitionAction>(go, new { Priority = 80, Selectable = to.GetComponentInChildren<CallaZa.AutoSpinButton>(), Interactable = true });
			Add<SetCanvasGroupInteractableAction>(go, new { Priority = 70, CanvasGroup = betPanel, Interactable = true });
			return transition;
		}

		// Twelve lights round the board in four colours, one for each tier of the paytable; three running lights (the
		// head and its tail) chase round them, ten lights a second, until the player stops them. Rounds one and two pay
		// their tier's multiple of the total bet, round three multiplies their sum by its tier. The game itself comes
		// after the lights in the board, which are set up before it.
		static GameObject LightStopBoard(SlotBehavior slot, Animator mascot)
		{
			var board = Obj("LightStop", null, false);
			Obj("ChipAnchor", board.transform, new Vector3(0, -3, 0));

			var tierColors = new[] { new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), Color.red };
			var paytable = Obj("Paytable", board.transform, new Vector3(5, 0, 0));
			var tiers = new object[tierColors.Length];
			for (int i = 0; i < tiers.Length; i++)
				tiers[i] = new { PayoutInfoText = Add<TextMeshPro>(Obj("Tier" + (i + 1), paytable.transform, new Vector3(0, 1.5f - i, 0))) };

			var ring = new[] { 0, 1, 0, 2, 0, 1, 0, 3, 0, 1, 0, 2 };
			var lights = Obj("Lights", board.transform);
			var payouts = new object[ring.Length];
			for (int i = 0; i < ring.Length; i++)
			{
				var angle = 2 * Mathf.PI * i / ring.Length;
				var light = Obj("Light" + (i + 1), lights.transform, new Vector3(3 * Mathf.Sin(angle), 3 * Mathf.Cos(angle), 0));
				var color = Obj("Color", light.transform);
				Add<SpriteRenderer>(color, new { color = tierColors[ring[i]] });
				Add<LightColorSource>(color);
				payouts[i] = new { Light = Add<LightAnchor>(light), PayoutIndex = (uint)ring[i], GlowSize = 1f + 0.25f * ring[i] };
			}

			var running = Obj("Running", board.transform);
			var anchors = new RunningLightAnchor[3];
			for (int i = 0; i < anchors.Length; i++)
			{
				var anchor = Obj(i == 0 ? "Head" : "Tail" + i, running.transform);
				WithTriggers(Add<Animator>(anchor), "StartFlash", "EndFlash");
				Add<SpriteRenderer>(Obj("Glow", anchor.transform));
				anchors[i] = Add<RunningLightAnchor>(anchor);
			}

			object Round(int n, string title, float[] multiples, string method, string prefix)
			{
				var round = Obj("Round" + n, board.transform, new Vector3(-5, 1.5f - 1.5f * n, 0));
				return new
				{
					Payouts = multiples,
					Title = title,
					PayoutAmountText = Add<TextMeshPro>(Obj("Amount", round.transform)),
					PayoutMethod = method,
					PayoutAnimator = WithTriggers(Add<Animator>(round), "Win"),
					PayoutTrigger = "Win",
					AnimatedPayoutText = MultiText("Tier", round.transform),
					PaytablePrefix = prefix,
				};
			}
			var title = MultiText("Title", board.transform);
			WithTriggers(Add<Animator>(title.gameObject), "Show", "Hide");
			var stop = Obj("Stop", board.transform, new Vector3(0, -4, 0));
			Add<Button>(stop);
			var stopAnimator = WithTriggers(Add<Animator>(stop), "Show", "Nudge");

			var game = Obj("Game", board.transform);
			Add<AudioSource>(game, new { clip = Clip("LightsRunning", 1f), loop = true, playOnAwake = false });
			Add<ThreeLightStopPayoutCalculation>(game);
			var phase = Add<LightStopGamePhase>(game, new
			{
				Slot = slot,
				RoundConfigs = new[]
				{
					Round(1, "ROUND 1", new[] { 1f, 2f, 5f, 10f }, "MultiplyTotalBet", null),
					Round(2, "ROUND 2", new[] { 2f, 4f, 10f, 20f }, "MultiplyTotalBet", null),
					Round(3, "MULTIPLIER", new[] { 1f, 2f, 3f, 5f }, "DirectAmount", "x"),
				},
				PaytableInfo = tiers,
				LightPayouts = payouts,
				FinalPayoutText = MultiText("Total", board.transform),
				RoundTitle = title,
				RoundTitleDisplayTrigger = "Show",
				RoundTitleHideTrigger = "Hide",
				RunningLightAnchors = anchors,
				LightsPerSecond = 10f,
				SecondsBetweenRounds = 1.5f,
				MinimumLightRunSeconds = 1f,
				TitleToLightRunDelay = 1f,
				DelayBeforeCompletion = 2f,
				LightStopSound = Clip("LightStop", 0.5f),
			});
			OnClick(stop, phase, "Stop");
			// the Stop button shows each round and nudges the player after a while; the mascot cheers each stop
			Add<RoundStartAnimationTrigger>(game, new { RoundStartPriority = 10, AnimationTriggers = new[] { new { Animator = stopAnimator, Trigger = "Show" } } });
			Add<LightStopIdleAnimationTrigger>(game, new { RoundStartPriority = 5, LightStoppedPriority = 5, IdleSecondsBeforeTrigger = 5f, AnimatorTriggers = new[] { new { Animator = stopAnimator, Trigger = "Nudge" } } });
			Add<LightStopAnimationTrigger>(game, new { LightStoppedPriority = 10, AnimationTriggers = new[] { new { Animator = mascot, Trigger = "Cheer" } } });
			return board;
		}

		// Five hidden amounts of free spins, drawn by weight (3 spins most often, 10 seldom); each pick shows its amount,
		// locks its button and adds the spins.
		static GameObject Picker(FreeSpinsBehavior freeSpins)
		{
			var picker = Obj("Picker", null, false);
			Add<WeightedValuePickerConfig>(picker, new { WeightedValues = new[] { new { Weight = 5, Value = 3 }, new { Weight = 3, Value = 5 }, new { Weight = 1, Value = 10 } }, Picks = 2 });
			Add<PickerBehavior>(picker);
			for (int i = 0; i < 5; i++)
			{
				var option = Obj("Option" + (i + 1), picker.transform, new Vector3(-4 + 2 * i, 0, 0));
				WithTriggers(Add<Animator>(option), "Reset", "Pick", "Reveal");
				Add<Button>(option);
				Add<PickerOption>(option, new
				{
					UnpickedSprite = SpriteAsset("Snowball"),
					PickedSprite = SpriteAsset("SnowballOpen"),
					UnpickedRenderer = Add<SpriteRenderer>(Obj("Unpicked", option.transform)),
					PickedRenderer = Add<SpriteRenderer>(Obj("Picked", option.transform)),
					TextAmount = Add<TextMeshPro>(Obj("Amount", option.transform)),
				});
			}
			Add<PickerOptionAnimatorTriggerAction>(picker, new { Trigger = "Pick", OnPickPriority = 10 });
			Add<PickerOptionDisableInteractableAction>(picker, new { OnPickPriority = 5 });
			Add<AddFreeSpinsPickAction>(picker, new { FreeSpins = freeSpins });
			return picker;
		}

		// Once the picks are made: every option shows what it held, the picker goes, and the free-spin game fades in
		// over the base game with the spins picked (its own way back unlocks the base game).
		static StateTransition PickerEnd(GameObject transitions, GameObject picker, FreeSpinsBehavior freeSpins, SlotBehavior baseSlot, Animator mascot)
		{
			var to = freeSpins.gameObject;
			var transition = Add<StateTransition>(Obj("PickerEnd", transitions.transform), new { From = picker.GetComponent<PickerBehavior>(), To = freeSpins });
			var go = transition.gameObject;
			Add<AnimatorTriggerSequenceAction>(go, new { Priority = 100, PostActionDelay = 1f, Animators = picker.GetComponentsInChildren<PickerOption>(true).Select(o => o.GetComponent<Animator>()).ToArray(), Trigger = "Reveal", InterTriggerDelaySeconds = 0.2f });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 90, TargetGameObject = picker, SetTargetActive = false });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 80, TargetGameObject = to, SetTargetActive = true });
			Add<FreeSpinLineCostForwardAction>(go, new { Priority = 75, BaseSlot = baseSlot, FreeSpin = to.GetComponent<SlotBehavior>() });
			foreach (Transform fanfare in to.transform.Find("Fanfares"))
				Add<SetObjectActiveTransitionAction>(go, new { Priority = 70, TargetGameObject = fanfare.gameObject, SetTargetActive = false });
			Add<AlphaBlendCanvasGroupAction>(go, new { Priority = 60, PostActionDelay = 0.5f, BlendSeconds = 0.5f, FromCanvas = baseSlot.GetComponent<CanvasGroup>(), ToCanvas = to.GetComponent<CanvasGroup>() });
			Add<SetObjectActiveTransitionAction>(go, new { Priority = 50, TargetGameObject = baseSlot.gameObject, SetTargetActive = false });
			Add<SetLocalPositionAction>(go, new { Priority = 45, ToPosition = mascot.transform, NewLocalPosition = new Vector3(-7, -2, 0) });
			Add<AudioSourceControlAction>(go, new { Priority = 40, AudioSource = to.GetComponent<AudioSource>(), Action = "Play" });
			return transition;
		}
	}
}
