// The daily Big Spin wheel, as the loading scene holds it: its manager keeps it from there on (DontDestroyOnLoad) and
// brings it in, in the loading scene or the lobby, when the player's daily spin is due. Its controller moves the wheel
// in to rest, spins it, shows the spin and the awards and moves it out, or in again for a bought spin (the rest state
// clears BoughtNewSpin). A tap on TapToSpin spins; Award/Collect ends the spin, and the move-out's animation event
// (DailySpinManager.AwardChips) pays it; Award/BuySpin buys another.
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void DailySpin()
		{
			var dailySpin = Obj("DailySpin");
			var animator = Add<Animator>(dailySpin);
			foreach (var b in new[] { "FTUE", "moveWheelIn", "wheelSpinning", "wheelSpinComplete", "wheelRespin", "wheelSpinAward", "moveWheelOut", "friendAward", "returnAward", "totalAward", "awardComplete", "BoughtNewSpin" })
				animator.AddParameter(b, AnimatorControllerParameterType.Bool);
			animator.AddState("DailySpinStart").transitions["moveWheelIn"] = "WheelMoveIn";
			animator.AddState("WheelMoveIn", 1f, "WheelSpinRest");
			animator.AddState("WheelSpinRest", 1f, null, ScriptableObject.CreateInstance<ResetBoughtNewSpin>()).loop = true;
			var spinning = animator.AddState("WheelSpinning");
			spinning.loop = true;
			spinning.transitions["wheelSpinComplete"] = "WheelSpinComplete";
			animator.AddState("WheelSpinComplete").transitions["wheelSpinAward"] = "SpinAward";
			var award = animator.AddState("SpinAward");
			award.transitions["awardComplete"] = "WheelMoveOut";
			award.transitions["BoughtNewSpin"] = "WheelMoveIn";
			animator.AddState("WheelMoveOut");

			// the wheel turns under the flipper, which hangs from its hinge just above the pegs at the top, at their depth
			var wheel = Obj("Wheel", dailySpin.transform);
			var flipper = Obj("Flipper", wheel.transform, new Vector3(0, 3.6f, -25));
			var flipperSprite = Obj("Sprite", flipper.transform, new Vector3(0, -0.3f, 0));
			Add<tk2dSprite>(flipperSprite);
			Add<PolygonCollider2D>(flipperSprite, new { points = new[] { new Vector2(-0.05f, -0.05f), new Vector2(0.05f, -0.05f), new Vector2(0, 0.1f) } });
			Add<WheelFlipperMediator>(flipper, new { m_flipperSprite = flipperSprite, m_rotationPoint = flipper, WheelTick = Clip("WheelTick", 0.05f) });
			var spinAnimator = Add<WheelSpinAnimator>(wheel, new
			{
				WedgePrefab = DailySpinWedgePrefab(),
				WheelHolder = Obj("WheelHolder", wheel.transform),
				FlipperPrefab = flipper,
				WheelStopAudioClip = Clip("WheelStop", 0.5f),
			});

			var tapToSpin = Obj("TapToSpin", dailySpin.transform);
			Add<tk2dUIItem>(tapToSpin, new { sendMessageTarget = dailySpin, SendMessageOnClickMethodName = "BeginSpin" });
			var awards = Obj("Award", dailySpin.transform);
			tk2dTextMesh Text(string name, Transform parent) => Add<tk2dTextMesh>(Obj(name, parent));
			var total = Text("Total", awards.transform);
			Add<DailySpinManager>(dailySpin, new
			{
				wheelSpinAnimator = spinAnimator,
				SpinAwardAmountText = Text("SpinAward", awards.transform),
				FriendBonusAmountText = Text("FriendBonus", awards.transform),
				ReturnBonusAmountText = Text("ReturnBonus", awards.transform),
				TotalBonusAmountText = total,
				TotalBonusAmountDropShadow = Text("Shadow", total.transform),
				TapToSpinObject = tapToSpin,
				WheelFanfare = Clip("WheelFanfare", 1f),
			});
			Add<tk2dUIItem>(Obj("Collect", awards.transform), new { sendMessageTarget = dailySpin, SendMessageOnClickMethodName = "EndDailySpin" });
			Add<tk2dUIItem>(Obj("BuySpin", awards.transform), new { sendMessageTarget = dailySpin, SendMessageOnClickMethodName = "PurchaseDailySpin" });
		}

		// A wedge three units long: its background, the sprite of its award and the peg at each segment's edge.
		static GameObject DailySpinWedgePrefab() => Prefab("DailySpinWedge", wedge =>
		{
			var peg = Obj("Peg", wedge.transform);
			Add<CircleCollider2D>(peg, new { radius = 0.3f });
			Add<SpinWheelWedgeMediator>(wedge, new
			{
				m_backgroundSprite = Add<tk2dSprite>(Obj("Background", wedge.transform)),
				m_textSprite = Add<tk2dSprite>(Obj("Text", wedge.transform)),
				m_peg = Add<tk2dSprite>(peg),
				m_wedgeHeight = 3f,
				m_fPegYOffset = 0f,
			});
		});
	}
}
