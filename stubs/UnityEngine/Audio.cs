// Stand-in for the Unity audio system: an AudioSource "plays" its clip for the clip's length and keeps the names of
// the sounds it started, for the host's `show`. No sound is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>
		/// Keeps only the name and a length of lengthSamples over frequency; channels and stream
		/// are ignored and no samples exist, unlike Unity.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}

	public static class AudioSettings
	{
		/// <summary>
		/// Real time since startup here, not the audio output's sample clock that Unity uses.
		/// </summary>
		public static double dspTime => Time.realtimeSinceStartup;
	}

	public sealed class AudioSource : Behaviour
	{
		float m_PlayedFor = float.MaxValue, m_Delay, m_OneShotLeft;
		bool m_Paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public bool isPlaying => !m_Paused && (m_OneShotLeft > 0f || clip != null && m_PlayedFor != float.MaxValue && (loop || m_PlayedFor < clip.length));

		// The sounds started on this source, oldest first.
		public List<string> Started { get; } = new List<string>();

		void OnEnable() { if (playOnAwake && clip != null) Play(); }

		public void Play() { m_PlayedFor = 0f; m_Delay = 0f; m_Paused = false; if (clip != null) Started.Add(clip.name); }
		public void PlayScheduled(double dspTime) { Play(); m_Delay = (float)(dspTime - AudioSettings.dspTime); }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null) return;
			Started.Add(c.name);
			m_OneShotLeft = Math.Max(m_OneShotLeft, c.length / pitch);
		}
		public void Stop() { m_PlayedFor = float.MaxValue; m_OneShotLeft = 0f; m_Paused = false; }
		public void Pause() => m_Paused = true;

		internal override void EngineTick(float dt)
		{
			if (m_Paused) return;
			m_OneShotLeft = Math.Max(0f, m_OneShotLeft - dt);
			if (m_PlayedFor == float.MaxValue) return;
			if (m_Delay > 0f) { m_Delay -= dt; return; }
			m_PlayedFor += dt * pitch;
		}
	}
}
