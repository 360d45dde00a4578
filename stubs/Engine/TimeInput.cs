// Stand-in for the Unity engine: Time, Input, Screen, Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameLength = 1f / 30f;
		internal static double s_time, s_fixedTime, s_unscaledTime;
		internal static int s_frameCount;
		static bool s_inFixed;
		static float s_delta, s_unscaledDelta;
		static float s_timeScale = 1f;

		public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_delta; } }
		public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }

		internal static void Reset()
		{
			s_time = s_fixedTime = s_unscaledTime = 0; s_frameCount = 0; s_inFixed = false;
			s_delta = s_unscaledDelta = 0f; s_timeScale = 1f; fixedDeltaTime = 0.02f;
		}
		internal static void BeginFrame()
		{
			s_frameCount++;
			// Every frame lasts exactly 1/30 s here, whatever the real time; Unity measures the
			// real time between frames.
			s_unscaledDelta = FrameLength;
			s_delta = FrameLength * s_timeScale;
			s_time += s_delta;
			s_unscaledTime += s_unscaledDelta;
		}
		/// True while another fixed step fits into the time passed (the catch-up loop).
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || s_fixedTime + fixedDeltaTime > s_time + 1e-7) return false;
			s_fixedTime += fixedDeltaTime;
			s_inFixed = true;
			return true;
		}
		internal static void EndFixedStep() { s_inFixed = false; }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
		static bool[] s_mouseHeld = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];
		static List<KeyValuePair<int, bool>> s_pendingMouse = new List<KeyValuePair<int, bool>>();
		static List<KeyCode> s_pendingKeys = new List<KeyCode>();
		static string s_pendingText;

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; private set; } = "";
		public static bool anyKeyDown { get; private set; }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		/// <summary>
		/// An unknown key name gives KeyCode.None here and so reads as not pressed, whereas Unity
		/// throws an ArgumentException for it.
		/// </summary>
		public static bool GetKey(string name) { int b = MouseName(name); return b >= 0 ? GetMouseButton(b) : GetKey(ParseKey(name)); }
		public static bool GetKeyDown(string name) { int b = MouseName(name); return b >= 0 ? GetMouseButtonDown(b) : GetKeyDown(ParseKey(name)); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_mouseDown[button]; }

		static int MouseName(string name)
		{
			name = name.Trim().ToLowerInvariant();
			return name.StartsWith("mouse ") && int.TryParse(name.Substring(6), out int b) ? b : -1;
		}
		/// A key name as the engine writes it ("space", "left shift", "a", "1") or a KeyCode name.
		internal static KeyCode ParseKey(string name)
		{
			string n = name.Trim();
			if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
			n = n.Replace(" ", "");
			KeyCode k;
			return Enum.TryParse(n, true, out k) ? k : KeyCode.None;
		}

		internal static void Reset()
		{
			s_held.Clear(); s_down.Clear(); s_pendingMouse.Clear(); s_pendingKeys.Clear(); s_pendingText = null;
			for (int i = 0; i < 3; i++) s_mouseHeld[i] = s_mouseDown[i] = s_mouseUp[i] = false;
			mousePosition = Vector3.zero; inputString = ""; anyKeyDown = false;
		}
		internal static void QueueMouse(int button, bool down) { s_pendingMouse.Add(new KeyValuePair<int, bool>(button, down)); }
		internal static void QueueKey(KeyCode key) { s_pendingKeys.Add(key); }
		internal static void QueueText(string text) { s_pendingText = (s_pendingText ?? "") + text; }

		internal static void BeginFrame()
		{
			foreach (var m in s_pendingMouse)
			{
				if (m.Key < 0 || m.Key > 2) continue;
				if (m.Value) { s_mouseDown[m.Key] = true; s_mouseHeld[m.Key] = true; anyKeyDown = true; }
				else { s_mouseUp[m.Key] = true; s_mouseHeld[m.Key] = false; }
			}
			s_pendingMouse.Clear();
			foreach (KeyCode k in s_pendingKeys) { s_down.Add(k); s_held.Add(k); anyKeyDown = true; }
			s_pendingKeys.Clear();
			if (s_pendingText != null) { inputString = s_pendingText; anyKeyDown = true; s_pendingText = null; }
		}
		internal static void EndFrame()
		{
			// Held keys are cleared each frame, so GetKey is true only in the frame a key was
			// queued, unlike Unity, where it stays true while the key is down; mouse buttons stay
			// held until their release is queued.
			s_down.Clear(); s_held.Clear();
			for (int i = 0; i < 3; i++) s_mouseDown[i] = s_mouseUp[i] = false;
			inputString = ""; anyKeyDown = false;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The stub always reports 1920 by 1080, while Unity reports the real window or display
		/// size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return EngineHost.DebugBuild; } }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { EngineHost.Write(Text(message), false); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.Write("Warning: " + Text(message), false); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.Write("Error: " + Text(message), true); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Engine.LogException(e); }
		/// <summary>
		/// The stub draws nothing, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
