// Stand-in for the Unity engine: Animator (parameters, the current state, and layout clips with a length and events).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// An animation event of a layout clip: at `time` seconds `method` is sent to the animator's object.
	[Serializable]
	public class AnimEvent
	{
		public float time;
		public string method;
		public string arg;
	}
	/// A clip from an `anim` layout line.
	[Serializable]
	public class AnimClip
	{
		public string name;
		public float length;
		public List<AnimEvent> events = new List<AnimEvent>();
	}

	public struct AnimatorStateInfo
	{
		internal float m_length;
		public float length { get { return m_length; } }
		public bool loop { get { return false; } }
	}

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		public List<AnimClip> clips = new List<AnimClip>();
		public float speed = 1f;
		[NonSerialized] Dictionary<string, float> m_floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, int> m_ints = new Dictionary<string, int>();
		[NonSerialized] Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		[NonSerialized] HashSet<string> m_triggers = new HashSet<string>();
		[NonSerialized] string m_state;
		[NonSerialized] AnimClip m_clip;
		[NonSerialized] float m_time;
		[NonSerialized] bool m_fresh;
		/// The names of the states/clips this animator was told to play, in order.
		[NonSerialized] public List<string> played = new List<string>();

		public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool v) && v; }
		public float GetFloat(string name) { return m_floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
		public void SetInteger(string name, int value) { m_ints[name] = value; }
		public void SetBool(string name, bool value)
		{
			m_bools[name] = value;
			if (value && FindClip(name) != null) Start(name);
		}
		public void SetTrigger(string name)
		{
			if (FindClip(name) != null) Start(name);
			else m_triggers.Add(name);
		}
		public bool IsTriggerSet(string name) { return m_triggers.Contains(name); }
		public void Play(string stateName) { Start(stateName); }
		public void Play(string stateName, int layer) { Start(stateName); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Start(stateName);
			if (m_clip != null && !float.IsNegativeInfinity(normalizedTime)) m_time = normalizedTime * m_clip.length;
		}
		/// The default state: a clip named "default" starts when the animator first runs.
		internal override void EngineEnable() { if (m_state == null && FindClip("default") != null) Start("default"); }
		public void ForceStateNormalizedTime(float normalizedTime)
		{
			if (m_clip != null) m_time = normalizedTime * m_clip.length;
		}
		/// The state last played (a clip, trigger or bool name), or null.
		public string currentState { get { return m_state; } }

		AnimClip FindClip(string name)
		{
			foreach (AnimClip c in clips) if (c.name == name) return c;
			return null;
		}
		void Start(string name)
		{
			m_state = name;
			played.Add(name);
			m_clip = FindClip(name);
			m_time = 0f;
			m_fresh = true;
		}

		/// Runs the current clip by dt and sends the events it passes (called by the player loop after Update).
		internal void Advance(float dt)
		{
			AnimClip clip = m_clip;
			if (clip == null) return;
			float prev = m_time, now = m_time + dt * speed;
			bool fresh = m_fresh;
			m_fresh = false;
			m_time = now;
			foreach (AnimEvent e in clip.events.ToArray())
			{
				if (!(fresh ? e.time >= prev : e.time > prev) || e.time > now) continue;
				SendEvent(e);
				if (!ReferenceEquals(m_clip, clip) || m_destroyed) return; // the event started another state
			}
			if (now >= clip.length && ReferenceEquals(m_clip, clip)) m_clip = null;
		}
		void SendEvent(AnimEvent e)
		{
			foreach (Component c in gameObject.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
				MethodInfo m = Engine.FindMessage(mb.GetType(), e.method);
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1) args = new[] { e.arg == null ? null : Layout.ConvertConstant(e.arg, ps[0].ParameterType) };
				Engine.Call(m, mb, args);
			}
		}
	}
}
