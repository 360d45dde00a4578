// Stand-in for the Unity engine: the player loop (object lifecycle, messages, coroutines, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal int m_resumeFrame;
		internal double m_resumeTime;
		internal bool m_endOfFrame;
		internal Coroutine m_waitFor;
	}

	/// The engine's state and its player loop. EngineHost drives it.
	internal static class Engine
	{
		internal static List<GameObject> s_roots = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Animator> s_animators = new List<Animator>();
		internal static List<Camera> s_cameras = new List<Camera>();
		internal static List<Collider2D> s_colliders = new List<Collider2D>();
		internal static List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		static List<KeyValuePair<string, bool>> s_sceneLoads = new List<KeyValuePair<string, bool>>();
		static List<(MonoBehaviour, string, double)> s_invokes = new List<(MonoBehaviour, string, double)>();
		static Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
		internal static bool s_quitting, s_quitRequested;

		internal static void Reset()
		{
			s_roots.Clear(); s_behaviours.Clear(); s_animators.Clear(); s_cameras.Clear();
			s_colliders.Clear(); s_bodies.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear();
			s_sceneLoads.Clear(); s_invokes.Clear(); s_quitting = false; s_quitRequested = false;
			Physics2D.Reset();
		}

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject r in s_roots.ToArray()) if (!r.m_destroyed) Collect(r.m_transform, list);
			return list;
		}
		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.m_go);
			foreach (Transform c in t.m_children) Collect(c, list);
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			if (c is Animator a) s_animators.Add(a);
			if (c is Camera cam) s_cameras.Add(cam);
			if (c is Collider2D col) s_colliders.Add(col);
			if (c is Rigidbody2D rb) s_bodies.Add(rb);
		}
		static void Unregister(Component c)
		{
			if (c is MonoBehaviour mb) { s_behaviours.Remove(mb); StopAllCoroutines(mb); }
			if (c is Animator a) s_animators.Remove(a);
			if (c is Camera cam) s_cameras.Remove(cam);
			if (c is Collider2D col) s_colliders.Remove(col);
			if (c is Rigidbody2D rb) s_bodies.Remove(rb);
		}

		// ---- lifecycle ----
		/// Brings one component's Awake/OnEnable/OnDisable in line with its object's state.
		internal static void UpdateState(Component c)
		{
			if (c.m_destroyed) return;
			if (!c.m_go.activeInHierarchy)
			{
				if (c is MonoBehaviour m0 && c.m_awoken) StopAllCoroutines(m0);
				if (c.m_enabledSent) { c.m_enabledSent = false; Disable(c); }
				return;
			}
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				c.EngineAwake();
				if (c is MonoBehaviour mb) Send(mb, "Awake", null);
				if (c.m_destroyed || !c.m_go.activeInHierarchy) return;
			}
			bool en = !(c is Behaviour b) || b.m_enabled;
			if (en && !c.m_enabledSent)
			{
				c.m_enabledSent = true;
				c.EngineEnable();
				if (c is MonoBehaviour mb) Send(mb, "OnEnable", null);
			}
			else if (!en && c.m_enabledSent) { c.m_enabledSent = false; Disable(c); }
		}
		static void Disable(Component c)
		{
			c.EngineDisable();
			if (c is MonoBehaviour mb) Send(mb, "OnDisable", null);
			
		}
		/// Updates every component of an object tree after activation changes (parents first).
		internal static void Refresh(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray()) UpdateState(c);
			foreach (Transform ch in go.m_transform.m_children.ToArray()) Refresh(ch.m_go);
		}

		// ---- messages ----
		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (s_messages.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) { found = m; break; }
				if (found != null) break;
			}
			s_messages[(type, name)] = found;
			return found;
		}
		internal static void Send(MonoBehaviour mb, string name, object arg) { SendMessage(mb, name, arg, false); }
		internal static bool SendMessage(MonoBehaviour mb, string name, object arg, bool anyParam)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				if (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
				args = new object[] { arg };
			}
			object result = Call(m, mb, args);
			if (result is IEnumerator ie && !mb.m_destroyed) StartCoroutine(mb, ie);
			return true;
		}
		internal static object Call(MethodBase m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (Exception e) { LogException(e); }
			return null;
		}
		internal static void LogException(Exception e)
		{
			List<string> frames = new List<string>();
			foreach (string f in (e.StackTrace ?? "").Split('\n'))
				if (!f.Contains(" System.Reflection.") && !f.Contains("InvokeStub_") && !f.Contains(" UnityEngine.Engine.")) frames.Add(f.TrimEnd());
			string line = e.GetType().FullName + ": " + e.Message + "\n" + string.Join("\n", frames);
			EngineHost.Write(line, true);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines) if (ReferenceEquals(co.m_owner, owner)) co.m_done = true;
		}
		static void Step(Coroutine co)
		{
			co.m_waitFor = null; co.m_endOfFrame = false; co.m_resumeTime = 0;
			while (!co.m_done)
			{
				if (co.m_owner.m_destroyed || co.m_stack.Count == 0) { co.m_done = true; break; }
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.m_done = true; break; }
				if (!moved) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				// Any other yielded value, null included, resumes after the next frame's Update,
				// whereas Unity's WaitForFixedUpdate would resume after the next physics step.
				co.m_resumeFrame = Time.s_frameCount + 1;
				if (y is WaitForSeconds ws) { co.m_resumeTime = Time.s_time + ws.m_seconds; co.m_resumeFrame = Time.s_frameCount; }
				else if (y is WaitForEndOfFrame) { co.m_endOfFrame = true; co.m_resumeFrame = s_inEndOfFrame ? Time.s_frameCount + 1 : Time.s_frameCount; }
				else if (y is Coroutine other) { co.m_waitFor = other; co.m_resumeFrame = Time.s_frameCount; }
				return;
			}
			s_coroutines.Remove(co);
		}
		static bool s_inEndOfFrame;
		static void RunCoroutines(bool endOfFrame)
		{
			s_inEndOfFrame = endOfFrame;
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) { s_coroutines.Remove(co); continue; }
				if (co.m_endOfFrame != endOfFrame || Time.s_frameCount < co.m_resumeFrame) continue;
				if (co.m_waitFor != null) { if (co.m_waitFor.m_done) Step(co); continue; }
				if (Time.s_time + 1e-6 < co.m_resumeTime) continue;
				Step(co);
			}
			s_inEndOfFrame = false;
		}

		internal static void Invoke(MonoBehaviour mb, string method, float delay) { s_invokes.Add((mb, method, Time.s_time + delay)); }
		static void RunInvokes()
		{
			foreach (var inv in s_invokes.ToArray())
			{
				if (Time.s_time + 1e-6 < inv.Item3) continue;
				s_invokes.Remove(inv);
				if (!inv.Item1.m_destroyed && inv.Item1.m_go.activeInHierarchy)
				{
					MethodInfo m = inv.Item1.GetType().GetMethod(inv.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (m != null) Call(m, inv.Item1, null);
				}
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			if (!(obj is GameObject) && !(obj is Component)) return; // assets stay
			GameObject go = obj as GameObject ?? ((Component)obj).m_go;
			if (!go.m_transform.root.m_go.m_inScene)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss (" + go.m_name + ").");
				return;
			}
			if (delay <= 0f) obj.m_destroyQueued = true;
			s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
		}
		static void RunDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				bool any = false;
				foreach (var kv in s_destroyQueue.ToArray())
				{
					if (kv.Value > Time.s_time + 1e-6) continue;
					s_destroyQueue.Remove(kv);
					DestroyNow(kv.Key);
					any = true;
				}
				if (!any) break;
			}
		}
		/// <summary>
		/// Passing a Transform destroys its whole object in this stub, whereas Unity refuses to
		/// destroy a Transform component and logs an error.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				go.m_destroyQueued = true;
				bool active = go.activeInHierarchy;
				go.m_activeSelf = false;
				if (active) Refresh(go);
				SendDestroy(go);
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				else s_roots.Remove(go);
				MarkDestroyed(go);
			}
			else if (obj is Transform t) DestroyNow(t.m_go);
			else if (obj is Component c)
			{
				if (c.m_enabledSent) { c.m_enabledSent = false; Disable(c); }
				if (c.m_awoken && c is MonoBehaviour mb) Send(mb, "OnDestroy", null);
				c.m_go.m_components.Remove(c);
				c.m_destroyed = true;
				Unregister(c);
			}
		}
		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c.m_awoken && !c.m_destroyed && c is MonoBehaviour mb) Send(mb, "OnDestroy", null);
			foreach (Transform ch in go.m_transform.m_children.ToArray()) SendDestroy(ch.m_go);
		}
		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components) { c.m_destroyed = true; Unregister(c);  }
			foreach (Transform ch in go.m_transform.m_children.ToArray()) MarkDestroyed(ch.m_go);
		}

		// ---- scenes ----
		internal static void QueueSceneLoad(string name, bool additive) { s_sceneLoads.Add(new KeyValuePair<string, bool>(name, additive)); }
		static void RunSceneLoads()
		{
			while (s_sceneLoads.Count > 0)
			{
				var load = s_sceneLoads[0];
				s_sceneLoads.RemoveAt(0);
				LoadSceneNow(load.Key, load.Value);
			}
		}
		internal static void LoadSceneNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject r in s_roots.ToArray()) if (!r.m_dontDestroy) DestroyNow(r);
				SceneManagement.SceneManager.s_active = name;
			}
			Layout.LoadScene(name);
			SceneManagement.SceneManager.OnLoaded(name, additive);
		}

		// ---- the frame ----
		static void RunStarts()
		{
			for (int guard = 0; guard < 20; guard++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started || !mb.m_enabledSent || mb.m_destroyed) continue;
					mb.m_started = true;
					any = true;
					Send(mb, "Start", null);
				}
				if (!any) break;
			}
		}
		static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.m_enabledSent && !mb.m_destroyed && !Doomed(mb)) Send(mb, name, null);
		}
		// A script whose object is to be destroyed at the end of this frame gets no more updates.
		static bool Doomed(Component c)
		{
			for (Transform t = c.m_go.m_transform; t != null; t = t.m_parent)
				if (t.m_go.m_destroyQueued) return true;
			return c.m_destroyQueued;
		}

		internal static void Frame()
		{
			Input.BeginFrame();
			Time.BeginFrame();
			while (Time.NextFixedStep())
			{
				RunStarts();
				RunMessage("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.EndFixedStep();
			}
			RunStarts();
			RunMessage("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (Animator a in s_animators.ToArray()) if (!a.m_destroyed && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
			RunMessage("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			RunSceneLoads();
			Input.EndFrame();
			if (s_quitRequested) Quit();
		}

		internal static void Quit()
		{
			if (s_quitting) return;
			s_quitting = true;
			foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (mb.m_awoken && !mb.m_destroyed) Send(mb, "OnApplicationQuit", null);
			foreach (GameObject r in s_roots.ToArray()) DestroyNow(r);
		}
	}
}
