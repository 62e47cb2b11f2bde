// Scene "PolarBowler", its widgets and effects: the backdrop sized to the camera's view, the sunburst turning behind the
// reels, the fish swimming along the bottom, the falling snow and the opening flurry; the logo's glow; the last win
// rolling up with its sparkles; the lever's sound as it is pulled; the ambience sounds by key; and the out-of-chips
// dialog with the old bust-out check.
using System.Collections.Generic;
using CallaZa;
using TMPro;
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the scene's decorations, win display, lever sound, ambience and out-of-chips
		/// dialog around the given camera, HUD and slot; hud needs a direct child named Logo, and
		/// slot needs one named Lever with an Animator, because Transform.Find searches only direct
		/// children.
		/// </summary>
		static void SlotWidgets(Camera camera, GameObject hud, GameObject slot)
		{
			// At z 20 the backdrop lies beyond the sunburst at z 10 and the other pieces at z 0.
			var backdrop = Obj("Backdrop", null, new Vector3(0, 0, 20));
			backdrop.AddComponent<RectTransform>();
			Add<RescaleToCameraViewport>(backdrop, new { Camera = camera });

			var sunburst = Sized(Add<tk2dSprite>(Obj("Sunburst", null, new Vector3(0, 0, 10))).gameObject, 12, 12);
			// A relative 360° turn every 8 seconds is 45° a second; with linear easing and restart
			// looping, the end angle equals the start, so the turn never visibly stops.
			Add<TweenRotate>(sunburst, new { duration = 8f, rotation = new Vector3(0, 0, 360), IsRelative = true, IsLocal = true, EaseType = GoEaseType.Linear, loopType = GoLoopType.RestartFromBeginning });
			Add<RendererSortingLayer>(sunburst, new { SortingLayerName = "Background", SortingOrder = -10 });
			// The path begins at the fish's own position and covers 16 units in 6 seconds, rising
			// from y -4.5 to -4 at the middle and back.
			Add<PathFollower>(Add<tk2dSprite>(Obj("Fish", null, new Vector3(-8, -4.5f, 0))).gameObject, new
			{
				Path = new List<Vector3> { new Vector3(-8, -4.5f, 0), new Vector3(0, -4, 0), new Vector3(8, -4.5f, 0) },
				MoveTime = 6f,
				Loop = true,
				PlayOnStart = true,
			});
			var snow = Obj("Snow", null, new Vector3(0, 6, 0));
			Add<ParticleSystem>(snow, new { startSize = 0.2f, startSpeed = 1f });
			// The child emitter makes flakes half the size and speed of the parent's: 0.1 against
			// 0.2, and 0.5 against 1.
			Add<ParticleSystem>(Obj("Flakes", snow.transform), new { startSize = 0.1f, startSpeed = 0.5f });
			Add<FXContainer>(snow);
			var flurry = Obj("OpeningFlurry", null, new Vector3(0, 6, 0));
			Add<ParticleSystem>(flurry, new { startSize = 0.5f, startSpeed = 4f });
			Add<FXContainer>(flurry, new { AutoDestructTime = 3f });

			Add<PositionOffset>(Obj("Glow", hud.transform.Find("Logo")), new { _offset = new Vector3(0, 0.25f, 0) });

			var lastWin = Obj("LastWin", hud.transform, new Vector3(5, 4, 0));
			var face = Add<TextMeshPro>(Obj("Face", lastWin.transform));
			// The shadow sits 0.05 right of and below the face, and 0.1 farther along z, the side
			// the backdrop is on.
			Add<TextMeshPro>(Obj("Shadow", lastWin.transform, new Vector3(0.05f, -0.05f, 0.1f)));
			var sparkles = Obj("Sparkles", lastWin.transform, false);
			Add<SyncParticleBoxToTextMeshPro>(sparkles, new { Text = face, Particles = Add<ParticleSystem>(sparkles) });
			var rollUp = Add<DigitRollUpMultiTextMeshPro>(lastWin, new { RollUpTime = 0.5f });
			Add<TimedEnableAfterRollup>(lastWin, new { ToEnable = new[] { sparkles }, EnabledSeconds = 1.5f });
			Add<MultiTextMeshProxy>(lastWin, new { MultiTextMeshPro = rollUp });

			var lever = slot.transform.Find("Lever").GetComponent<Animator>();
			Add<AudioSource>(lever.gameObject, new { playOnAwake = false });
			var pullSound = ScriptableObject.CreateInstance<PlayOneShotAudioClipOnEnter>();
			Set(pullSound, "Sound", Clip("LeverPull", 0.4f));
			// Idle is added first, so the stub animator enters it on its first tick; Pulled lasts
			// 0.5 s, plays the pull sound on entry, then exits to Idle.
			lever.AddState("Idle");
			lever.AddState("Pulled", 0.5f, "Idle", pullSound);
			// Pull is watched from the Any state; a Pull set while already Pulled is cleared
			// without re-entering, so the sound plays only for pulls that arrive outside Pulled.
			lever.AddState("Any").transitions["Pull"] = "Pulled";

			var ambience = Obj("Ambience");
			// Wind loops and keeps playOnAwake at its default; the Calm and Excited keys below
			// swap which of wind and crowd plays.
			var wind = Add<AudioSource>(Obj("Wind", ambience.transform), new { clip = Clip("Wind", 20f), loop = true });
			var crowd = Add<AudioSource>(Obj("Crowd", ambience.transform), new { clip = Clip("Crowd", 4f), playOnAwake = false });
			Add<KeyedAudioSourceControl>(ambience, new
			{
				KeyedAudioSourceControls = new[]
				{
					new { Key = "Calm", AudioSourceControls = new[] { new { Source = wind, Action = "Play" }, new { Source = crowd, Action = "Stop" } } },
					new { Key = "Excited", AudioSourceControls = new[] { new { Source = wind, Action = "Stop" }, new { Source = crowd, Action = "Play" } } },
				}
			});

			var outOfChips = Obj("OutOfChipsDialog", null, new Vector3(0, 0, -5));
			outOfChips.SetActive(false);
			var frame = Sized(Add<tk2dSprite>(Obj("Frame", outOfChips.transform)).gameObject, 8, 5);
			Add<DialogInterface>(outOfChips, new { frame = frame.transform, location = "CENTER" });
			Add<BustoutCheck>(outOfChips);
		}
	}
}
