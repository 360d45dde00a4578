// Stand-in for the Unity engine: Instantiate (a deep copy of an object tree with its components and serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly s_stubs = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3 pos, Quaternion rot, bool setPose = false)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_go;
			if (ReferenceEquals(srcGo, null))
			{
				// An asset (sprite, material...): a shallow copy of its fields.
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				// Every instance field is copied here, including private and non-serialized ones,
				// and reference-type fields such as lists and arrays stay shared with the
				// original. Unity instead copies only serialized fields, and the copy gets its own
				// new lists and arrays.
				for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, f.GetValue(original));
				copy.m_id = new Object().m_id;
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject root = CopyTree(srcGo, null, map, pairs);
			root.m_name = srcGo.m_name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.Item1, p.Item2, map);

			Transform rt = root.m_transform, st = srcGo.m_transform;
			if (!ReferenceEquals(st.m_parent, null)) { rt.m_localPosition = st.position; rt.m_localRotation = st.rotation; rt.m_localScale = st.lossyScale; }
			// The engine takes a zero quaternion (new Quaternion()) as no rotation.
			if (setPose) { rt.m_localPosition = pos; rt.m_localRotation = rot.x == 0 && rot.y == 0 && rot.z == 0 && rot.w == 0 ? Quaternion.identity : rot; }
			if (parent != null)
			{
				Vector3 wp = rt.m_localPosition; Quaternion wr = rt.m_localRotation;
				rt.m_parent = parent;
				parent.m_children.Add(rt);
				if (setPose || worldPositionStays) { rt.position = wp; rt.rotation = wr; }
			}
			else
			{
				root.m_inScene = true;
				Engine.s_roots.Add(root);
			}
			if (root.activeInHierarchy) Engine.Refresh(root);

			return original is GameObject ? (Object)root : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(src.m_name, src.m_transform is RectTransform, false);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.m_transform] = go.m_transform;
			pairs.Add((src.m_transform, go.m_transform));
			if (!ReferenceEquals(parent, null)) { go.m_transform.m_parent = parent; parent.m_children.Add(go.m_transform); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_go = go;
				go.m_components.Add(n);
				Engine.Register(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform ch in src.m_transform.m_children)
				if (!ch.m_destroyed) CopyTree(ch.m_go, go.m_transform, map, pairs);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					if (!CanCopy(f.FieldType, f.DeclaringType.Assembly == s_stubs)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0, f.DeclaringType.Assembly == s_stubs));
				}
		}

		/// The engine's rule: public or [SerializeField], not static, not [NonSerialized], not readonly; the stand-in's own types keep all their state.
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) return false;
			if (f.DeclaringType.Assembly == s_stubs) return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool CanCopy(Type t, bool engine)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && CanCopy(t.GetElementType(), engine);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanCopy(t.GetGenericArguments()[0], engine);
			if (engine) return true;
			if (t.IsValueType) return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || (t.Attributes & TypeAttributes.Serializable) != 0 || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface;
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool engine)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				Type et = t.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1, engine), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, et, map, depth + 1, engine));
				return nl;
			}
			if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == s_stubs && !HasReferences(t)) return v;
			if (!engine && !CanCopy(t, false)) return null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return null;
			object n = RuntimeHelpers.GetUninitializedObject(t);
			try { n = Activator.CreateInstance(t, true); } catch (Exception) { }
			bool eng = engine || t.Assembly == s_stubs;
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
					if (!eng && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					if (!CanCopy(f.FieldType, eng)) continue;
					f.SetValue(n, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, eng));
				}
			return n;
		}
		static bool HasReferences(Type t)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.FieldType.IsValueType) return true;
			return false;
		}
	}
}
