// Scene "PolarBowlerBonusGame", the bowling bonus that nine strikes open, loaded over the main menu: the tenth frame
// of a game of nine strikes, three bowls with the slingshot at the pins. The "Base to Bonus" transition shows the
// intro; its Play button enables the bowling; the scoreboard shows the strikes and the tenth frame; the bowls pay by
// the standalone rules (pins, spares, strikes, a perfect game more), the fanfare waits for Continue and the bonus
// game controller takes the player back. The world is laid out in screen pixels (a 720-pixel-high view).
// Also the main menu's balance HUD, which the bonus game controller hides and shows.
using CallaZa;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void PolarBowlerBonusGame()
		{
			var camera = Obj("Camera", null, new Vector3(0, 0, -10));
			Add<Camera>(camera, new { orthographicSize = 360f });
			Add<BalanceStore>(Obj("BalanceStore"), new { Persistent = true });
			var meter = Add<MeterBehavior>(Obj("Strikes"));

			var lane = Obj("Lane");
			var pins = Obj("Pins", lane.transform, new Vector3(0, 240, 0));
			var spots = new[] { (0, 0), (-20, 30), (20, 30), (-40, 60), (0, 60), (40, 60), (-60, 90), (-20, 90), (20, 90), (60, 90) };
			for (int i = 0; i < spots.Length; i++)
				BowlingPin(Obj("Pin" + (i + 1), pins.transform, new Vector3(spots[i].Item1, spots[i].Item2, 0)));
			var ball = SlingshotLane(lane, camera.transform);

			var scoreboard = Scoreboard(meter);
			var viewer = Obj("PinViewer", null, new Vector3(0, 285, -10));
			Add<Camera>(viewer, new { orthographicSize = 60f });
			var fanfare = Obj("Fanfare", null, new Vector3(0, 100, 0));
			WithTriggers(Add<Animator>(fanfare), "Open", "Spare", "Strike", "Reset");
			var payouts = Obj("Payout");
			var bowling = Obj("Bowling");
			var game = Add<SlingshotBowling>(bowling, new
			{
				Projectile = ball,
				PinsContainer = pins,
				MinimumDisplacementToScore = 20f,
				SecondsAfterReload = 1f,
				FanfareOpenText = Add<TextMeshPro>(Obj("Count", fanfare.transform)),
				FanfareAnimator = fanfare.GetComponent<Animator>(),
				FanfareDisplaySeconds = 1.5f,
				Scoreboards = new[] { scoreboard.GetComponent<TenthFrameScoreboard>() },
				ResetSecondsAfterLaunch = 3f,
			});
			var init = Add<SlingshotBowlingInitialization>(bowling, new { MainScoreboad = scoreboard, PinViewer = viewer });
			var baseFanfare = BowlingPayoutFanfare<BowlingPayoutFanfare>(payouts, "Base");
			var perfectFanfare = BowlingPayoutFanfare<PerfectGameBowlingPayoutFanfare>(payouts, "PerfectGame");
			Set(perfectFanfare, "BaseText", MultiText("Base", perfectFanfare.transform));
			Set(perfectFanfare, "BlackoutText", MultiText("Bonus", perfectFanfare.transform));
			Add<BowlingPayoutCalculation>(bowling, new { PerfectGameTotalBetMultiplier = 4f, TotalBetPayoutReductionFactor = 10f, BaseFanfare = baseFanfare, PerfectGameFanfare = perfectFanfare });

			var transitions = Obj("Transitions");
			var intro = Obj("Intro", null, false);
			var play = Obj("Play", intro.transform);
			Add<Button>(play);
			OnClick(play, init, "EnableBowling");
			// the way in, which the bonus game controller runs once the scene is active: the payout fanfares put away
			// (awake from the load), then the intro until Play
			var toBonus = Obj("BaseToBonus", transitions.transform);
			toBonus.tag = "Base to Bonus";
			Add<StateTransition>(toBonus, new { To = game });
			foreach (Transform payout in payouts.transform)
				Add<SetObjectActiveTransitionAction>(toBonus, new { Priority = 110, TargetGameObject = payout.gameObject, SetTargetActive = false });
			Add<SetObjectActiveTransitionAction>(toBonus, new { Priority = 100, TargetGameObject = intro, SetTargetActive = true });
			Add<WaitingForUserInputTransitionAction>(toBonus, new { Priority = 90, continueButton = play.GetComponent<Button>() });
			Add<SetObjectActiveTransitionAction>(toBonus, new { Priority = 80, TargetGameObject = intro, SetTargetActive = false });

			// the fanfare and its Continue, the payout with its chips, the strikes spent
			var end = Add<StateTransition>(Obj("BonusEnd", transitions.transform), new { From = game });
			Add<BowlingShowFanfareAction>(end.gameObject, new { Priority = 100, Bowling = game, waitTimeSceneCallback = 1f });
			Add<BowlingPayoutAction>(end.gameObject, new { Priority = 90, Bowling = game, FlyingChipsAnchor = Obj("ChipAnchor", payouts.transform).transform });
			Add<SetMeterValueAction>(end.gameObject, new { Priority = 80, Meter = meter, MeterValue = 0 });
			Add<OnCompleteStateTransition>(bowling, new { Transition = end });
		}

		// A pin at its spot: upright until a fast enough hit topples it.
		static void BowlingPin(GameObject spot)
		{
			var pin = Obj("Pin", spot.transform);
			Add<Rigidbody2D>(pin);
			Add<AudioSource>(pin, new { clip = Clip("PinFall", 0.5f), playOnAwake = false });
			Add<CircleCollider2D>(pin, new { radius = 8f });
			Add<Pin>(pin, new { Upright = Obj("Upright", pin.transform), Toppled = Obj("Toppled", pin.transform, false) });
			Add<ToppleOnFastCollision>(pin, new { ToggleSpeedThreshold = 2f });
		}

		// The slingshot at the foot of the lane, pulled back inside its drag area; the ball launches from the launch
		// area below the pouch, and the camera follows it up the lane.
		static SlingshotProjectile SlingshotLane(GameObject lane, Transform camera)
		{
			var rest = new Vector3(0, -200, 0);
			var sling = Obj("Slingshot", lane.transform, rest);
			Add<Rigidbody2D>(sling);
			Add<CircleCollider2D>(sling, new { radius = 20f });
			Add<SpringJoint2D>(sling, new { frequency = 2f, connectedAnchor = (Vector2)rest });
			LineRenderer Band(string name, float x) => Add<LineRenderer>(Obj(name, lane.transform, new Vector3(x, -200, 0)));
			Add<Slingshot>(sling, new { LeftBand = Band("LeftBand", -60), RightBand = Band("RightBand", 60), LaunchPower = 6f, BandSortingOrder = 5 });

			var area = Obj("DragArea", lane.transform, new Vector3(0, -260, 0));
			area.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
			Add<BoxCollider2D>(Obj("LaunchArea", lane.transform, new Vector3(0, -320, 0)), new { size = new Vector2(300, 40), isTrigger = true });

			var ball = Obj("Ball", lane.transform);
			Add<Rigidbody2D>(ball);
			Add<CircleCollider2D>(ball, new { radius = 15f });
			Add<AudioSource>(ball, new { clip = Clip("BallRoll", 2f), playOnAwake = false });
			Add<TrackObjectVertically>(ball, new
			{
				Tracker = camera,
				LowerTrackingBound = Obj("CameraLow", lane.transform).transform,
				UpperTrackingBound = Obj("CameraHigh", lane.transform, new Vector3(0, 200, 0)).transform,
				VerticalOffsetFromTracker = 220f,
				TrackingSpeed = 0.2f,
				TrackingOffset = 5f,
			});
			return Add<SlingshotProjectile>(ball, new { Launcher = sling.GetComponent<Slingshot>(), LauncherOffset = 20f, DragBoundingBox = area.GetComponent<RectTransform>() });
		}

		// The scoreboard: the nine strikes that opened the bonus (frames 1 to 9), and the tenth frame's three bowls
		// and the total.
		static GameObject Scoreboard(MeterBehavior meter)
		{
			var board = Obj("Scoreboard", null, new Vector3(0, 320, 0));
			var frames = new Animator[9];
			var strikes = new Animator[9];
			var scores = new TextMeshPro[9];
			for (int i = 0; i < 9; i++)
			{
				var frame = Obj("Frame" + (i + 1), board.transform, new Vector3(-450 + 90 * i, 0, 0));
				frames[i] = WithTriggers(Add<Animator>(frame), "ForceOn", "ForceOff", "AnimateOn");
				strikes[i] = WithTriggers(Add<Animator>(Obj("Strike", frame.transform)), "ForceOn", "ForceOff", "AnimateOn");
				scores[i] = Add<TextMeshPro>(Obj("Score", frame.transform));
			}
			Add<StrikeFanfare>(board, new { Meter = meter, StrikeAnimators = strikes, ScoreboardFrameAnimators = frames, FrameScoreTexts = scores, ForceOnTrigger = "ForceOn", ForceOffTrigger = "ForceOff", AnimateOnTrigger = "AnimateOn", strikeScoreboardSFX = Clip("StrikeOn", 0.5f) });

			var tenth = Obj("Frame10", board.transform, new Vector3(450, 0, 0));
			var balls = new TextMeshPro[3];
			var ballAnimators = new Animator[3];
			for (int i = 0; i < 3; i++)
			{
				var b = Obj("Ball" + (i + 1), tenth.transform, new Vector3(-20 + 20 * i, 20, 0));
				balls[i] = Add<TextMeshPro>(b);
				ballAnimators[i] = WithTriggers(Add<Animator>(b), "Reset", "Open", "Spare", "Strike");
			}
			Add<TenthFrameScoreboard>(board, new { ScoreText = Add<TextMeshPro>(Obj("Score", tenth.transform)), FrameScoreTexts = balls, FrameScoreAnimators = ballAnimators });
			return board;
		}

		// A payout fanfare of the bonus: the total (the perfect game's also the base and the bonus) and Continue.
		static T BowlingPayoutFanfare<T>(GameObject payouts, string name) where T : BowlingPayoutFanfare
		{
			var fanfare = Obj(name, payouts.transform);
			WithTriggers(Add<Animator>(fanfare), "OnEnable", "OnDisable");
			Add<AudioSource>(fanfare, new { clip = Clip(name + "Fanfare", 3f), playOnAwake = false });
			return Add<T>(fanfare, new { TotalPayoutText = MultiText("Amount", fanfare.transform), ContinueButton = Add<Button>(Obj("Continue", fanfare.transform)) });
		}

		// The main menu's balance HUD, with the settings, help and lobby buttons beside it, which the bonus game
		// controller hides while a bonus game plays; the lobby button leaves the slot game for the main menu.
		static void BalanceHud()
		{
			var hud = Obj("BalanceHud");
			var frame = Obj("Frame", hud.transform);
			var label = Obj("Balance", hud.transform);
			Add<TextMeshProUGUI>(label);
			Add<BalanceLabel>(label);
			GameObject Button(string name) { var b = Obj(name, hud.transform); Add<Button>(b); return b; }
			Add<BonusgameHudRegistration>(hud, new { BalanceHud = frame, BalanceLabel = label, Settings = Button("Settings"), Help = Button("Help"), Lobby = Button("Lobby") });
			OnClick(hud.transform.Find("Lobby").gameObject, StandaloneLevelController.Instance, "UnloadGameScene");
		}
	}
}
