// Stand-in for the Unity engine: AudioSource (no sound; it records what plays) and AudioReverbZone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float pitch = 1f;
		public float volume = 1f;
		/// What this source played, in order: clip names (one-shots as "oneshot:NAME").
		[NonSerialized] public List<string> plays = new List<string>();
		[NonSerialized] bool m_playing, m_paused;
		[NonSerialized] double m_end, m_oneShotEnd, m_start;

		static double Now { get { return Time.s_unscaledTime; } }
		static double Length(AudioClip c, float pitch) { return c == null ? 0.0 : c.length / Math.Max(Math.Abs(pitch), 0.01f); }

		public bool isPlaying
		{
			get
			{
				if (!m_enabled || !gameObject.activeInHierarchy || m_paused) return false;
				if (m_playing && (loop || Now < m_end)) return true;
				return Now < m_oneShotEnd;
			}
		}
		public float time { get { return m_playing ? (float)(Now - m_start) : 0f; } set { m_start = Now - value; } }

		public void Play()
		{
			if (!m_enabled || !gameObject.activeInHierarchy) return;
			m_playing = true; m_paused = false; m_start = Now;
			m_end = Now + Length(clip, pitch);
			Record(clip == null ? "(none)" : clip.name);
		}
		/// <summary>
		/// The delay argument is ignored and the clip starts at once; in Unity the delay is a count
		/// of samples at 44.1 kHz before playback begins.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_playing = false; m_paused = false; m_oneShotEnd = 0; }
		public void Pause() { if (isPlaying) m_paused = true; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		/// <summary>
		/// The volumeScale argument is ignored here; in Unity it scales the loudness of the
		/// one-shot.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null || !m_enabled || !gameObject.activeInHierarchy) return;
			m_oneShotEnd = Math.Max(m_oneShotEnd, Now + Length(c, pitch));
			Record("oneshot:" + c.name);
		}
		void Record(string what)
		{
			plays.Add(what);
			EngineHost.Sounds.Add(gameObject.name + ": " + what);
		}

		internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
		internal override void EngineDisable() { m_playing = false; m_oneShotEnd = 0; }
	}

	public class AudioReverbZone : Behaviour
	{
	}
}
