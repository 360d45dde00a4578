// Stand-in for the Unity engine: ParticleSystem (no particles; Play makes it play for its duration in scaled time).
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MinMaxGradient
		{
			Color m_color;
			public MinMaxGradient(Color color) { m_color = color; }
			public Color color { get { return m_color; } set { m_color = value; } }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
		/// Reads and writes the settings of its particle system.
		public struct MainModule
		{
			ParticleSystem m_ps;
			internal MainModule(ParticleSystem ps) { m_ps = ps; }
			public float duration { get { return m_ps.m_duration; } set { m_ps.m_duration = value; } }
			public bool loop { get { return m_ps.m_loop; } set { m_ps.m_loop = value; } }
			public bool playOnAwake { get { return m_ps.m_playOnAwake; } set { m_ps.m_playOnAwake = value; } }
			public MinMaxGradient startColor { get { return m_ps.m_startColor; } set { m_ps.m_startColor = value; } }
		}
		public struct EmissionModule
		{
			ParticleSystem m_ps;
			internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
			public bool enabled { get { return m_ps.m_emission; } set { m_ps.m_emission = value; } }
		}

		public float m_duration = 5f;
		public bool m_loop;
		public bool m_playOnAwake;
		public MinMaxGradient m_startColor = new MinMaxGradient(Color.white);
		public float m_simulationSpeed = 1f;
		public bool m_emission = true;
		[NonSerialized] bool m_playing, m_paused;
		[NonSerialized] double m_start;
		[NonSerialized] float m_pausedAt;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public float duration { get { return m_duration; } set { m_duration = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public Color startColor { get { return m_startColor.color; } set { m_startColor = value; } }

		public float time
		{
			get { if (m_paused) return m_pausedAt; if (!m_playing) return 0f; float t = (float)(Time.s_time - m_start) * m_simulationSpeed; return m_loop ? t % Math.Max(m_duration, 1e-4f) : Math.Min(t, m_duration); }
			set { m_start = Time.s_time - value / Math.Max(m_simulationSpeed, 1e-4f); }
		}
		public bool isPlaying
		{
			get { return m_playing && !m_paused && gameObject.activeInHierarchy && (m_loop || (Time.s_time - m_start) * m_simulationSpeed < m_duration); }
		}
		public bool isStopped { get { return !isPlaying && !m_paused; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!m_playing || !isPlaying || m_paused) { if (!m_paused) m_start = Time.s_time; else m_start = Time.s_time - m_pausedAt; }
			m_playing = true; m_paused = false;
			if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_playing = false; m_paused = false;
			if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			if (isPlaying) { m_pausedAt = time; m_paused = true; }
			if (withChildren) foreach (ParticleSystem ps in Children()) ps.Pause(false);
		}
		public void Clear() { Clear(true); }
		/// <summary>
		/// Does nothing, since this stub keeps no particles, whereas Unity's Clear removes every
		/// live particle of the system, and of its children when withChildren is true.
		/// </summary>
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// Only playback decides the result in this stub, while Unity's IsAlive also stays true as
		/// long as emitted particles are still alive after emission has ended.
		/// </summary>
		public bool IsAlive(bool withChildren)
		{
			if (isPlaying) return true;
			if (withChildren) foreach (ParticleSystem ps in Children()) if (ps.isPlaying) return true;
			return false;
		}
		System.Collections.Generic.IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (!ReferenceEquals(ps, this)) yield return ps;
		}

		internal override void EngineEnable() { if (m_playOnAwake) Play(false); }
		internal override void EngineDisable() { m_playing = false; m_paused = false; }
	}
}
