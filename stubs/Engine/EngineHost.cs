// Stand-in for the Unity engine: the host's side of the engine (start, frames, UI input, inspection), used by host/ and tests/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// Every Debug.Log/LogWarning/LogError line and every caught exception.
		public static List<string> Log = new List<string>();
		/// Caught exceptions (with their stack) and LogError lines.
		public static List<string> Errors = new List<string>();
		/// Every sound played: "OBJECT: CLIP" ("OBJECT: oneshot:CLIP" for one-shots).
		public static List<string> Sounds = new List<string>();
		/// Also write log lines to Console.Out.
		public static bool Echo;
		/// A development build (Debug.isDebugBuild, whose debug keys open skins and helmets): env GAME_DEBUG_BUILD=1 at Start.
		public static bool DebugBuild;

		internal static void Write(string line, bool error)
		{
			Log.Add(line);
			if (error) Errors.Add(line);
			if (Echo) Console.Out.WriteLine(line);
		}

		/// Resets all engine state, sets the data folder (else env GAME_DATA_PATH, else ./data) and loads the scene "base".
		public static void Start(string layoutDir, string dataPath = null)
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
			Layout.Reset(layoutDir);
			Application.Reset();
			Application.SetDataPath(dataPath);
			Application.QuitHandler = () => Engine.s_quitRequested = true;
			RenderTexture.ResetActive();
			Random.InitState(Random.DefaultSeed);
			Heyzap.HZInterstitialAd.Reset();
			Log.Clear(); Errors.Clear(); Sounds.Clear();
			s_hovered.Clear();
			DebugBuild = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1";
			Engine.LoadSceneNow("base", false);
		}

		/// One frame: 1/30 s of unscaled time, scaled by Time.timeScale.
		public static void Frame() { if (!Engine.s_quitting) Engine.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		/// Sends OnApplicationQuit to every script and unloads everything.
		public static void Quit() { Engine.Quit(); }

		/// An object by its path from a root ("Canvas/Menu/b_play"), inactive ones included.
		public static GameObject Find(string path)
		{
			string p = path.Trim('/');
			int slash = p.IndexOf('/');
			string first = slash < 0 ? p : p.Substring(0, slash);
			foreach (GameObject r in Engine.s_roots.ToArray())
			{
				if (r.m_destroyed || r.m_name != first) continue;
				if (slash < 0) return r;
				Transform t = r.m_transform.Find(p.Substring(slash + 1));
				if (t != null) return t.m_go;
			}
			return null;
		}
		static GameObject Need(string path)
		{
			GameObject go = Find(path);
			if (go == null) throw new ArgumentException("no object at " + path);
			return go;
		}

		/// The UI objects the pointer is on: the one it entered and its parents, as the event system keeps them.
		static readonly List<GameObject> s_hovered = new List<GameObject>();

		/// Moves the pointer onto the UI object go (off the UI when null), as the event system does: PointerExit to the
		/// objects it leaves, from the one it was on up, then PointerEnter to those it enters, from go up; the objects both
		/// share get neither. The mouse position stays: the layout's UI positions are not the screen's.
		static void MovePointer(GameObject go)
		{
			List<GameObject> entered = new List<GameObject>();
			for (Transform t = go != null ? go.m_transform : null; t != null; t = t.m_parent) entered.Add(t.m_go);
			PointerEventData data = new PointerEventData(null) { pointerEnter = s_hovered.Count > 0 ? s_hovered[0] : null };
			foreach (GameObject g in s_hovered.ToArray())
				if (!entered.Contains(g)) foreach (IPointerExitHandler c in Handlers<IPointerExitHandler>(g)) c.OnPointerExit(data);
			data.pointerEnter = go;
			foreach (GameObject g in entered)
				if (!s_hovered.Contains(g)) foreach (IPointerEnterHandler c in Handlers<IPointerEnterHandler>(g)) c.OnPointerEnter(data);
			s_hovered.Clear();
			s_hovered.AddRange(entered);
		}
		/// The active, enabled components of go that take the event (none on a destroyed object).
		static List<T> Handlers<T>(GameObject go)
		{
			List<T> list = new List<T>();
			if (go == null) return list;
			foreach (Component c in go.m_components.ToArray())
				if (c is T handler && !c.m_destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(handler);
			return list;
		}

		/// Clicks the UI object at path (or its nearest parent that takes clicks): first the pointer moves onto it
		/// (PointerExit, PointerEnter), then EventTrigger PointerDown, PointerUp, then Button.onClick / EventTrigger
		/// PointerClick. False when nothing took the click (inactive, not interactable, no handler).
		public static bool Click(string path)
		{
			GameObject go = Need(path);
			GameObject h = go;
			while (h != null && h.GetComponent<Button>() == null && h.GetComponent<EventTrigger>() == null && h.GetComponent<Toggle>() == null)
				h = h.m_transform.m_parent != null ? h.m_transform.m_parent.m_go : null;
			if (h == null || !h.activeInHierarchy) return false;
			MovePointer(go);
			PointerEventData data = new PointerEventData(null) { pointerEnter = go, pointerPress = h, rawPointerPress = go, position = Input.mousePosition };
			bool took = false;
			foreach (Component c in h.m_components.ToArray())
			{
				if (c is EventTrigger et && et.m_enabled) { et.OnPointerDown(data); took = true; }
				else if (c is Selectable s && s.m_enabled && s.IsInteractable()) s.OnPointerDown(data);
			}
			foreach (Component c in h.m_components.ToArray())
			{
				if (c is EventTrigger et && et.m_enabled) et.OnPointerUp(data);
				else if (c is Selectable s && s.m_enabled && s.IsInteractable()) s.OnPointerUp(data);
			}
			foreach (Component c in h.m_components.ToArray())
			{
				if (c.m_destroyed) continue;
				if (c is Button b && b.IsActive() && b.IsInteractable()) { b.OnPointerClick(data); took = true; }
				else if (c is Toggle tg && tg.IsActive() && tg.IsInteractable()) { tg.OnPointerClick(data); took = true; }
				else if (c is EventTrigger et && et.m_enabled) et.OnPointerClick(data);
			}
			return took;
		}

		/// Sets a Slider (float), Dropdown (int) or InputField (text, then its end-edit event) and sends its change event.
		public static void Set(string path, string value)
		{
			GameObject go = Need(path);
			Slider s = go.GetComponent<Slider>();
			if (s != null) { s.value = float.Parse(value, CultureInfo.InvariantCulture); return; }
			Dropdown d = go.GetComponent<Dropdown>();
			if (d != null) { d.value = int.Parse(value, CultureInfo.InvariantCulture); return; }
			InputField f = go.GetComponent<InputField>();
			if (f != null) { f.text = value; f.onEndEdit.Invoke(f.text); return; }
			Toggle t = go.GetComponent<Toggle>();
			if (t != null) { t.isOn = value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase); return; }
			throw new ArgumentException("no Slider, Dropdown or InputField at " + path);
		}

		/// Moves the mouse to a world point (through Camera.main), off the UI object the pointer was on.
		public static void Mouse(float worldX, float worldY)
		{
			MovePointer(null);
			Camera cam = Camera.main;
			Input.mousePosition = cam != null ? cam.WorldToScreenPoint(new Vector3(worldX, worldY, 0f))
				: new Vector3((worldX / (10f * 16f / 9f) + 0.5f) * Screen.width, (worldY / 10f + 0.5f) * Screen.height, 0f);
		}
		/// Mouse button down (0 left, 1 right): GetMouseButtonDown is true for the next frame only, GetMouseButton until Release.
		public static void Press(int button) { Input.QueueMouse(button, true); }
		public static void Release(int button) { Input.QueueMouse(button, false); }
		/// A key (KeyCode name) held for the next frame.
		public static void Key(string keyCodeName)
		{
			KeyCode k = Input.ParseKey(keyCodeName);
			if (k == KeyCode.None) throw new ArgumentException("unknown key " + keyCodeName);
			Input.QueueKey(k);
		}
		/// Typed text: Input.inputString for the next frame.
		public static void Type(string text) { Input.QueueText(text); }

		/// The object at path and its children, one line each, indented by depth:
		/// name [inactive] pos=(x, y) text="..." sprite=NAME playing=CLIP volume=V comps=A,B,C
		/// (an AudioSource's looped or playing clip, and its volume when not 1)
		public static string Show(string path)
		{
			StringBuilder sb = new StringBuilder();
			ShowTree(Need(path), 0, sb);
			return sb.ToString();
		}
		static void ShowTree(GameObject go, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(go.m_name);
			if (!go.m_activeSelf) sb.Append(" [inactive]");
			Vector3 p = go.m_transform.position;
			sb.Append(" pos=(").Append(p.x.ToString("0.##", CultureInfo.InvariantCulture)).Append(", ").Append(p.y.ToString("0.##", CultureInfo.InvariantCulture)).Append(')');
			string text = null;
			Text t = go.GetComponent<Text>();
			if (t != null) text = t.text;
			TextMesh tm = go.GetComponent<TextMesh>();
			if (tm != null) text = tm.text;
			InputField inf = go.GetComponent<InputField>();
			if (text == null && inf != null) text = inf.text;
			if (text != null) sb.Append(" text=\"").Append(text.Replace("\n", "\\n")).Append('"');
			Sprite sp = go.GetComponent<SpriteRenderer>()?.sprite ?? go.GetComponent<Image>()?.sprite;
			if (sp) sb.Append(" sprite=").Append(sp.name);
			AudioSource au = go.GetComponent<AudioSource>();
			if (au != null && au.isPlaying && au.clip != null) sb.Append(" playing=").Append(au.clip.name);
			if (au != null && au.volume != 1f) sb.Append(" volume=").Append(au.volume.ToString("0.###", CultureInfo.InvariantCulture));
			List<string> comps = new List<string>();
			foreach (Component c in go.m_components) if (!(c is Transform) && !c.m_destroyed) comps.Add(c.GetType().Name);
			if (comps.Count > 0) sb.Append(" comps=").Append(string.Join(",", comps));
			sb.Append('\n');
			foreach (Transform ch in go.m_transform.m_children) ShowTree(ch.m_go, depth + 1, sb);
		}
	}
}
