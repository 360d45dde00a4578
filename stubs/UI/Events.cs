// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with runtime and layout-wired listeners).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// A listener wired in a layout `on` line: a method of a component (by type name) or of the GameObject itself.
	[Serializable]
	public class PersistentCall
	{
		public GameObject target;
		/// A target outside the layout file: found by its path from a root when the event fires.
		public string targetPath;
		public string typeName;
		public string method;
		public bool hasArg;
		public string arg;
		public Object argObject;

		internal void Invoke(object dynamicArg, bool hasDynamic)
		{
			GameObject go = target ? target : (targetPath != null ? EngineHost.Find(targetPath) : null);
			if (!go) { if (targetPath != null) Debug.LogError("UnityEvent: no object " + targetPath + " for " + method); return; }
			object obj = typeName == "GameObject" ? (object)go : go.GetComponent(typeName);
			if (obj == null) { Debug.LogError("UnityEvent: no " + typeName + " on " + go.name + " for " + method); return; }
			MethodInfo chosen = null;
			foreach (MethodInfo m in obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != method) continue;
				int n = m.GetParameters().Length;
				if ((hasArg || hasDynamic) && n == 1) { chosen = m; break; }
				if (n == 0 && chosen == null) chosen = m;
			}
			if (chosen == null) { Debug.LogError("UnityEvent: no method " + typeName + "." + method); return; }
			object[] args = null;
			ParameterInfo[] ps = chosen.GetParameters();
			if (ps.Length == 1)
			{
				Type t = ps[0].ParameterType;
				if (hasArg) args = new[] { argObject != null ? Layout.ObjectAs(argObject, t) : Layout.ConvertConstant(arg, t) };
				else args = new[] { dynamicArg };
			}
			Engine.Call(chosen, chosen.IsStatic ? null : obj, args);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> m_calls = new List<PersistentCall>();
		public void AddPersistentCall(PersistentCall call) { m_calls.Add(call); }
		internal void InvokePersistent(object arg, bool hasArg)
		{
			foreach (PersistentCall c in m_calls.ToArray()) c.Invoke(arg, hasArg);
		}
		/// <summary>
		/// Exceptions are caught and logged here, so a failing listener does not stop the ones
		/// after it; in Unity the exception leaves Invoke and the later listeners are skipped.
		/// </summary>
		internal static void Run(Delegate d, params object[] args)
		{
			try { d.DynamicInvoke(args); }
			catch (TargetInvocationException e) { Engine.LogException(e.InnerException ?? e); }
			catch (Exception e) { Engine.LogException(e); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> m_listeners = new List<UnityAction>();
		/// <summary>
		/// This stub has no RemoveListener or RemoveAllListeners, unlike Unity, so a listener added
		/// here stays for the life of the event.
		/// </summary>
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void Invoke()
		{
			InvokePersistent(null, false);
			foreach (UnityAction a in m_listeners.ToArray()) Run(a);
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0, true);
			foreach (UnityAction<T0> a in m_listeners.ToArray()) Run(a, arg0);
		}
	}
}
