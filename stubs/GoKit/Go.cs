// Stand-in for GoKit's Go: starts tweens and advances every live one each frame, from a hidden object that outlives scene loads.
using System.Collections.Generic;
using UnityEngine;

public sealed class Go : MonoBehaviour
{
	static readonly List<AbstractGoTween> s_Tweens = new List<AbstractGoTween>();
	static Go s_Runner;
	int m_LastFrame;

	// Tweens the target's properties named in the config over duration seconds of game time.
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config ?? new GoTweenConfig());
		EnsureRunner();
		s_Tweens.Add(tween);
		return tween;
	}

	// The runner lives while the frame loop updates it every frame. One made while building assets, one left
	// behind by Engine.Reset (the clock went back: its tweens belong to the old player) or a destroyed one is replaced.
	static void EnsureRunner()
	{
		if (s_Runner != null && s_Runner.m_LastFrame <= Time.frameCount && s_Runner.m_LastFrame >= Time.frameCount - 1) return;
		if (!ReferenceEquals(s_Runner, null))
		{
			if (s_Runner.m_LastFrame > Time.frameCount) s_Tweens.Clear();
			var old = s_Runner;
			s_Runner = null;
			if (old != null) Engine.Try(() => DestroyImmediate(old.gameObject));
		}
		var go = new GameObject("GoKit") { hideFlags = HideFlags.HideInHierarchy };
		DontDestroyOnLoad(go);
		s_Runner = go.AddComponent<Go>();
		s_Runner.m_LastFrame = Time.frameCount;
	}

	void Update()
	{
		m_LastFrame = Time.frameCount;
		if (s_Runner != this) return;
		// Only Update with scaled time here; GoKit also offers LateUpdate, FixedUpdate and
		// unscaled time.
		float dt = Time.deltaTime;
		foreach (var tween in s_Tweens.ToArray())
			if (!tween.Step(dt)) s_Tweens.Remove(tween);
	}
}
