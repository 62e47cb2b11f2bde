// Scene "BlackJack": the table's prize wheel. The table's button shows it (the controller's call), a tap on
// tap-to-spin spins it, the flipper ticks on the pegs, the award shows and is paid into the player's chips; the wheel's
// wedges and spin come from its config (a TextAsset).
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		// Six wedges of four segments, clockwise from the top, by chips and weight; a second at full speed, then easing
		// out onto the chosen segment.
		const string BlackjackWheelConfig = @"{
	""segmentCount"": 24,
	""wedges"": [
		{ ""backgroundSpriteName"": ""Red"", ""textSpriteName"": """", ""chipAward"": 100, ""respinAward"": 0, ""segmentCount"": 4, ""weight"": 30 },
		{ ""backgroundSpriteName"": ""Black"", ""textSpriteName"": """", ""chipAward"": 250, ""respinAward"": 0, ""segmentCount"": 4, ""weight"": 25 },
		{ ""backgroundSpriteName"": ""Red"", ""textSpriteName"": """", ""chipAward"": 500, ""respinAward"": 0, ""segmentCount"": 4, ""weight"": 20 },
		{ ""backgroundSpriteName"": ""Black"", ""textSpriteName"": """", ""chipAward"": 1000, ""respinAward"": 0, ""segmentCount"": 4, ""weight"": 15 },
		{ ""backgroundSpriteName"": ""Red"", ""textSpriteName"": """", ""chipAward"": 2500, ""respinAward"": 0, ""segmentCount"": 4, ""weight"": 7 },
		{ ""backgroundSpriteName"": ""Gold"", ""textSpriteName"": """", ""chipAward"": 5000, ""respinAward"": 0, ""segmentCount"": 4, ""weight"": 3 }
	],
	""animation"": [
		{ ""type"": ""rotateForDuration"", ""speed"": 720.0, ""duration"": 1000, ""clockwise"": true },
		{ ""type"": ""interpolateRotateToTarget"", ""speedInitial"": 720.0, ""speedFinal"": 30.0, ""duration"": 2000, ""targetType"": ""end"", ""rotationOffset"": 0.0, ""interpolationType"": ""quadraticEaseOut"", ""clockwise"": true, ""playWheelStopAudio"": true }
	]
}";

		static void BlackJack()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);
			Add<SFXPlayer>(Obj("SFXPlayer"));

			var prizeWheel = Obj("BlackjackWheel");
			var animator = WithTriggers(Add<Animator>(prizeWheel), "Init", "BJwheel_in", "BJwheel_out");
			foreach (var b in new[] { "wheelSpinComplete", "wheelRespin", "BoughtNewSpin" }) animator.AddParameter(b, AnimatorControllerParameterType.Bool);

			// the wheel turns under the flipper, which stands just above the pegs at the top, at their depth
			var wheel = Obj("Wheel", prizeWheel.transform);
			var flipper = Obj("Flipper", wheel.transform, new Vector3(0, 3.3f, -25));
			var flipperSprite = Obj("Sprite", flipper.transform);
			Add<tk2dSprite>(flipperSprite);
			Add<PolygonCollider2D>(flipperSprite, new { points = new[] { new Vector2(-0.05f, -0.05f), new Vector2(0.05f, -0.05f), new Vector2(0, 0.1f) } });
			Add<WheelNoMotionFlipperMediator>(flipper, new { m_flipperSprite = flipperSprite, m_collisionSprite = Obj("Tick", flipper.transform, false), WheelTick = Clip("WheelTick", 0.05f) });
			var spinAnimator = Add<BlackjackWheelSpinAnimator>(wheel, new
			{
				WedgePrefab = BlackjackWedgePrefab(),
				WheelHolder = Obj("WheelHolder", wheel.transform),
				FlipperPrefab = flipper,
				WheelStopAudioClip = Clip("BlackjackWheelStop", 0.5f),
			});

			var tapToSpin = Obj("TapToSpin", prizeWheel.transform, false);
			Add<Button>(tapToSpin);
			var total = Obj("TotalBonusAmount", prizeWheel.transform, false);
			var manager = Add<Casino_BlackJack.BlackjackWheelSpinManager>(prizeWheel, new
			{
				WheelFanfare = Clip("WheelFanfare", 1f),
				WheelSpin = Clip("WheelSpin", 3f),
				WheelStop = Clip("WheelStop", 0.5f),
				wheelSpinAnimator = spinAnimator,
				TotalBonusAmountText = Add<TextMeshPro>(Obj("Amount", total.transform)),
				TotalBonusAmountObject = total,
				EndButton = Obj("EndButton", prizeWheel.transform),
				TapToSpinObject = tapToSpin,
				wheelConfig = new TextAsset(BlackjackWheelConfig),
			});
			Add<Casino_BlackJack.BlackjackWheelChipAward>(prizeWheel);
			OnClick(tapToSpin, manager, "BeginSpin");

			var show = Obj("PrizeWheelButton", Obj("Table").transform);
			Add<Button>(show);
			OnClick(show, manager, "ShowWheelFromControllerCall", true);
		}

		// A wedge three units long: its background, its chips, the peg at each segment's edge and the highlight it
		// shows while under the flipper.
		static GameObject BlackjackWedgePrefab() => Prefab("BlackjackWedge", wedge =>
		{
			var peg = Obj("Peg", wedge.transform);
			Add<CircleCollider2D>(peg, new { radius = 0.3f });
			Add<BlackjackSpinWheelWedgeMediator>(wedge, new
			{
				m_backgroundSprite = Add<tk2dSprite>(Obj("Background", wedge.transform)),
				m_textSprite = Add<tk2dSprite>(Obj("Text", wedge.transform)),
				m_peg = Add<tk2dSprite>(peg),
				m_wedgeHeight = 3f,
				m_fPegYOffset = 0f,
				m_chipAwardText = Add<TextMeshPro>(Obj("Chips", wedge.transform)),
				m_primaryWedgeHighlight = Obj("Highlight", wedge.transform, false),
			});
		});
	}
}
