// The first-time tutorial, as the loading scene holds it: the FTUEManager (kept from there on) with its input blocker,
// a tap on which goes to the manager (the tutorial's wheel spin and its end), and its prompts, each tapped to go on and
// faded out: the wheel's, the starting chips with "Let's play!" (to the slots), the first spin's, the level's charm offer,
// the charm in the store, and the charm's explanation. And the slot's level-up window, whose closing the tutorial waits
// for at its first level.
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void Tutorial()
		{
			var manager = Obj("FTUEManager");
			var blocker = Obj("InputBlocker", manager.transform, new Vector3(0, 0, -100));
			Sized(blocker, 20, 12);
			Add<tk2dUIItem>(blocker, new { sendMessageTarget = manager, SendMessageOnClickMethodName = "InputCaught" });
			Add<FTUEManager>(manager, new
			{
				FTUEBigSpinPrefab = FTUEPrompt("FTUEBigSpin", "Tap to spin the wheel!", false),
				FTUEInputBlocker = blocker,
				FTUEToSlots = FTUEToSlotsPrefab(),
				FTUESlots = FTUEPrompt("FTUESlots", "Tap to make your first spin!"),
				FTUEGetCharm = FTUEPrompt("FTUEGetCharm", "Level 2! Tap to get a free charm."),
				FTUECharmInStore = FTUEPrompt("FTUECharmInStore", "Tap the Lucky Clover to use it."),
				FTUECharmExplain = FTUEPrompt("FTUECharmExplain", "Your charm earns more XP. Tap to spin!"),
			});
		}

		// A prompt: its text, faded out through its animation adapter; a tap on it is caught for the manager.
		static GameObject FTUEPrompt(string name, string text, bool catchesInput = true) => Prefab(name, prompt =>
		{
			Add<tk2dTextMesh>(prompt).text = text;
			Add<tk2dAnimationAdapter>(prompt);
			if (!catchesInput) return;
			Add<FTUEInputCatcher>(prompt);
			Sized(prompt, 20, 12);
			Add<tk2dUIItem>(prompt, new { sendMessageTarget = prompt, SendMessageOnClickMethodName = "UserClick" });
		});

		// The starting chips: the award, and "Let's play!", which takes them and goes on to the slots.
		static GameObject FTUEToSlotsPrefab() => Prefab("FTUEToSlots", prompt =>
		{
			Add<tk2dTextMesh>(prompt).text = "Welcome! Here are your starting chips:";
			Add<tk2dAnimationAdapter>(prompt);
			Add<FTUEInputCatcher>(prompt);
			Add<Animator>(prompt).AddParameter("FadeOut", AnimatorControllerParameterType.Trigger);
			Add<FTUEChipAwardMediator>(prompt, new
			{
				StartingChipAwardText = Add<TMPro.TextMeshPro>(Obj("Chips", prompt.transform, new Vector3(0, -1, 0))),
				ChipSpawnLocation = prompt.transform,
				PopUpGOs = new GameObject[0],
				InputBlocker = Add<BoxCollider>(prompt),
			});
			var letsPlay = Sized(Obj("LetsPlay", prompt.transform, new Vector3(0, -2.5f, 0)), 3, 1);
			Add<tk2dUIItem>(letsPlay, new { sendMessageTarget = prompt, SendMessageOnReleaseMethodName = "OnLetsPlayClicked", SendMessageOnClickMethodName = "UserClick" });
		});

		// The slot's level-up window: the new level and the button that closes it.
		static void SevensLevelUpWindow()
		{
			var window = Obj("LevelUpWindow", null, new Vector3(0, 0, -8));
			var frame = Sized(Add<tk2dSprite>(Obj("Frame", window.transform)).gameObject, 6, 4);
			Add<tk2dTextMesh>(Obj("Title", frame.transform, new Vector3(0, 1, 0))).text = "LEVEL UP!";
			var level = Obj("Level", frame.transform);
			Add<tk2dTextMesh>(level);
			Tk2dButton("Close", frame.transform, new Vector3(0, -1.5f, 0), window, "Hide");
			Add<LevelUpWindow>(window, new { frame = frame.transform, location = "CENTER", offscreenLoc = "TOP", LevelText = Add<TextContainer>(level) });
		}
	}
}
