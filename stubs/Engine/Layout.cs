// Stand-in for the Unity engine: the scene and prefab loader (reads the plain layout files in layout/, format in the README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	internal static class Layout
	{
		static string s_dir = "layout";
		static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static Dictionary<(Type, string), Object> s_assets = new Dictionary<(Type, string), Object>();
		static Dictionary<string, Type> s_types;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		internal static void Reset(string dir)
		{
			s_dir = dir ?? "layout";
			s_prefabs.Clear();
			s_assets.Clear();
		}

		internal static void LoadScene(string name)
		{
			string file = Path.Combine(s_dir, name + ".txt");
			if (!File.Exists(file)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file); return; }
			Load(file, false);
		}

		internal static GameObject GetPrefab(string name)
		{
			if (s_prefabs.TryGetValue(name, out GameObject go)) return go;
			string file = Path.Combine(s_dir, "prefabs", name + ".txt");
			if (!File.Exists(file)) { Debug.LogError("Prefab '" + name + "' not found: no " + file); return null; }
			return Load(file, true, name);
		}

		// ---- assets ----
		internal static Object Asset(Type t, string name)
		{
			if (t == typeof(Texture)) t = typeof(Texture2D);
			if (s_assets.TryGetValue((t, name), out Object a)) return a;
			a = NewAsset(t, name);
			s_assets[(t, name)] = a;
			return a;
		}
		internal static Object NewAsset(Type t, string name)
		{
			Object a;
			if (t == typeof(Sprite)) a = new Sprite(name);
			else if (t == typeof(Material)) a = new Material(name);
			else if (t == typeof(AudioClip)) a = new AudioClip(name, 1f);
			else if (t == typeof(Texture2D) || t == typeof(Texture)) a = new Texture2D(2, 2);
			else if (t == typeof(RenderTexture)) a = new RenderTexture(Screen.width, Screen.height, 24);
			else
			{
				try { a = (Object)Activator.CreateInstance(t, true); }
				catch (Exception) { a = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			}
			a.name = name;
			return a;
		}

		// ---- types ----
		internal static Type ResolveType(string name)
		{
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				List<Assembly> asms = new List<Assembly> { typeof(Object).Assembly };
				Assembly game = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) if (a.GetName().Name == "Game") game = a;
				if (game == null) { try { game = Assembly.Load("Game"); } catch (Exception) { } }
				if (game != null) asms.Add(game);
				foreach (Assembly a in asms)
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) s_types[t.Name] = t;
				}
			}
			return s_types.TryGetValue(name, out Type found) ? found : null;
		}

		// ---- files ----
		class Ctx
		{
			public string file;
			public int line;
			public Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
			public void Error(string msg) { Debug.LogError("layout " + Path.GetFileName(file) + ":" + line + ": " + msg); }
		}

		static GameObject Load(string file, bool template, string prefabName = null)
		{
			Ctx ctx = new Ctx { file = file };
			string[] lines = File.ReadAllLines(file);
			List<(int, List<string>)> items = new List<(int, List<string>)>();
			for (int i = 0; i < lines.Length; i++)
			{
				string l = lines[i].Trim();
				if (l.Length == 0 || l.StartsWith("#")) continue;
				List<string> tk = Tokenize(l);
				for (int k = 0; k < tk.Count; k++) tk[k] = Unquote(tk[k]);
				items.Add((i + 1, tk));
			}

			List<GameObject> order = new List<GameObject>();
			List<GameObject> roots = new List<GameObject>();
			GameObject prefabRoot = null;
			// 1: objects
			foreach (var (ln, tk) in items)
			{
				if (tk[0] != "go") continue;
				ctx.line = ln;
				if (tk.Count < 2) { ctx.Error("go needs a path"); continue; }
				string path = tk[1];
				Dictionary<string, string> opts = Options(tk, 2);
				int slash = path.LastIndexOf('/');
				string name = slash < 0 ? path : path.Substring(slash + 1);
				GameObject parent = null;
				if (slash >= 0 && !ctx.paths.TryGetValue(path.Substring(0, slash), out parent)) { ctx.Error("parent of " + path + " not declared"); continue; }
				GameObject go = new GameObject(name, opts.ContainsKey("size") || parent != null && parent.m_transform is RectTransform, false);
				try { ApplyGoOptions(go, opts); } catch (Exception e) { ctx.Error(e.Message); }
				if (parent != null) { go.m_transform.m_parent = parent.m_transform; parent.m_transform.m_children.Add(go.m_transform); }
				else roots.Add(go);
				ctx.paths[path] = go;
				order.Add(go);
				if (template && prefabRoot == null) { prefabRoot = go; s_prefabs[prefabName] = go; }
			}
			// 2: components (and those that on/anim lines need)
			List<(int, List<string>, Component)> comps = new List<(int, List<string>, Component)>();
			foreach (var (ln, tk) in items)
			{
				ctx.line = ln;
				if (tk[0] == "comp" || tk[0] == "on")
				{
					if (tk.Count < 3) { ctx.Error(tk[0] + " needs a path and a type"); continue; }
					if (!ctx.paths.TryGetValue(tk[1], out GameObject go)) { ctx.Error("no object " + tk[1]); continue; }
					string typeName = tk[0] == "comp" ? tk[2] : tk[2].Split('.')[0];
					Type t = ResolveType(typeName);
					if (t == null) { ctx.Error("unknown component type " + typeName); continue; }
					if (tk[0] == "comp") comps.Add((ln, tk, t == typeof(Transform) || t == typeof(RectTransform) ? go.m_transform : go.AddComponentSilently(t)));
					else if (go.GetComponent(t) == null) go.AddComponentSilently(t);
				}
				else if (tk[0] == "anim")
				{
					if (!ctx.paths.TryGetValue(tk.Count > 1 ? tk[1] : "", out GameObject go)) { ctx.Error("no object for anim"); continue; }
					if (go.GetComponent<Animator>() == null) go.AddComponentSilently(typeof(Animator));
				}
				else if (tk[0] != "go") ctx.Error("unknown line kind " + tk[0]);
			}
			// 3: fields
			foreach (var (ln, tk, c) in comps)
			{
				ctx.line = ln;
				for (int i = 3; i < tk.Count; i++)
				{
					int eq = tk[i].IndexOf('=');
					if (eq <= 0) { ctx.Error("field=VALUE expected: " + tk[i]); continue; }
					try { SetPath(c, c.GetType(), ParsePath(tk[i].Substring(0, eq)), 0, tk[i].Substring(eq + 1), ctx); }
					catch (Exception e) { ctx.Error(c.GetType().Name + "." + tk[i].Substring(0, eq) + ": " + e.Message); }
				}
			}
			// 4: wiring and clips
			foreach (var (ln, tk) in items)
			{
				ctx.line = ln;
				try
				{
					if (tk[0] == "on") Wire(tk, ctx);
					else if (tk[0] == "anim") Clip(tk, ctx);
				}
				catch (Exception e) { ctx.Error(e.Message); }
			}

			if (template) return prefabRoot;
			foreach (GameObject r in roots) { r.m_inScene = true; Engine.s_roots.Add(r); }
			foreach (GameObject go in order)
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray()) Engine.UpdateState(c);
			return roots.Count > 0 ? roots[0] : null;
		}

		/// An object of this file by its path, else an already loaded one (a path from a root).
		static GameObject Lookup(Ctx ctx, string path)
		{
			return ctx.paths.TryGetValue(path, out GameObject go) ? go : EngineHost.Find(path);
		}

		static void ApplyGoOptions(GameObject go, Dictionary<string, string> o)
		{
			Transform t = go.m_transform;
			if (o.TryGetValue("active", out string v)) go.m_activeSelf = v != "0" && v != "false";
			if (o.TryGetValue("pos", out v)) t.m_localPosition = (Vector3)ConvertConstant(v, typeof(Vector3));
			if (o.TryGetValue("rot", out v)) t.m_localRotation = Quaternion.Euler(0f, 0f, float.Parse(v, Inv));
			if (o.TryGetValue("scale", out v))
			{
				float[] f = Floats(v);
				t.m_localScale = new Vector3(f[0], f.Length > 1 ? f[1] : f[0], f.Length > 2 ? f[2] : 1f);
			}
			if (o.TryGetValue("tag", out v)) go.tag = v;
			if (o.TryGetValue("layer", out v)) go.layer = int.TryParse(v, out int n) ? n : LayerMask.NameToLayer(v);
			if (o.TryGetValue("size", out v) && t is RectTransform rt) rt.sizeDelta = (Vector2)ConvertConstant(v, typeof(Vector2));
		}

		static void Wire(List<string> tk, Ctx ctx)
		{
			if (tk.Count < 5) { ctx.Error("on PATH TYPE.EVENT TARGET TYPE2.METHOD [ARG]"); return; }
			GameObject go = ctx.paths[tk[1]];
			int dot = tk[2].IndexOf('.');
			string typeName = tk[2].Substring(0, dot), evName = tk[2].Substring(dot + 1);
			Component c = go.GetComponent(ResolveType(typeName));
			UnityEventBase ev;
			if (c is EventTrigger trig) ev = trig.GetEntry((EventTriggerType)Enum.Parse(typeof(EventTriggerType), evName, true), true).callback;
			else
			{
				object e = GetMember(c.GetType(), evName, out Type _, out Func<object, object> get, out Action<object, object> _) ? get(c) : null;
				ev = e as UnityEventBase;
				if (ev == null) { ctx.Error(typeName + " has no event " + evName); return; }
			}
			// The target is an object of this file, else one already loaded (found by its path when the event fires).
			ctx.paths.TryGetValue(tk[3], out GameObject target);
			if (target == null && EngineHost.Find(tk[3]) == null) ctx.Error("no object " + tk[3]);
			int md = tk[4].LastIndexOf('.');
			PersistentCall call = new PersistentCall { target = target, targetPath = target == null ? tk[3] : null, typeName = tk[4].Substring(0, md), method = tk[4].Substring(md + 1) };
			if (call.typeName != "GameObject" && ResolveType(call.typeName) == null) ctx.Error("unknown type " + call.typeName);
			if (tk.Count > 5)
			{
				call.hasArg = true;
				if (tk[5].StartsWith("@"))
				{
					GameObject a = Lookup(ctx, tk[5].Substring(1));
					if (a != null) call.argObject = a;
					else ctx.Error("no object " + tk[5]);
				}
				else call.arg = Unquote(tk[5]);
			}
			ev.AddPersistentCall(call);
		}

		static void Clip(List<string> tk, Ctx ctx)
		{
			if (tk.Count < 3) { ctx.Error("anim PATH NAME length=S [event=T:Method[:ARG]]..."); return; }
			Animator an = ctx.paths[tk[1]].GetComponent<Animator>();
			AnimClip clip = new AnimClip { name = tk[2] };
			for (int i = 3; i < tk.Count; i++)
			{
				int eq = tk[i].IndexOf('=');
				string key = eq < 0 ? tk[i] : tk[i].Substring(0, eq), val = eq < 0 ? "" : tk[i].Substring(eq + 1);
				if (key == "length") clip.length = float.Parse(val, Inv);
				else if (key == "event")
				{
					string[] p = val.Split(new[] { ':' }, 3);
					clip.events.Add(new AnimEvent { time = float.Parse(p[0], Inv), method = p[1], arg = p.Length > 2 ? Unquote(p[2]) : null });
				}
				else ctx.Error("unknown anim option " + key);
			}
			an.clips.Add(clip);
		}

		// ---- fields ----
		struct Seg { public string name; public int index; }
		static List<Seg> ParsePath(string path)
		{
			List<Seg> segs = new List<Seg>();
			foreach (string part in path.Split('.'))
			{
				int b = part.IndexOf('[');
				if (b < 0) segs.Add(new Seg { name = part, index = -1 });
				else segs.Add(new Seg { name = part.Substring(0, b), index = int.Parse(part.Substring(b + 1, part.IndexOf(']') - b - 1)) });
			}
			return segs;
		}

		static bool GetMember(Type type, string name, out Type mtype, out Func<object, object> get, out Action<object, object> set)
		{
			const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, F);
				if (f != null) { mtype = f.FieldType; get = f.GetValue; set = f.SetValue; return true; }
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, F);
				if (p != null && p.GetIndexParameters().Length == 0)
				{
					PropertyInfo pp = p;
					mtype = p.PropertyType; get = o => pp.GetValue(o);
					set = (o, v) => { if (pp.CanWrite) pp.SetValue(o, v); else throw new Exception("property " + pp.Name + " is read-only"); };
					return true;
				}
			}
			mtype = null; get = null; set = null;
			return false;
		}

		static object SetPath(object obj, Type type, List<Seg> segs, int i, string raw, Ctx ctx)
		{
			Seg s = segs[i];
			if (!GetMember(type, s.name, out Type mt, out Func<object, object> get, out Action<object, object> set))
				throw new Exception("no field or property " + s.name + " on " + type.Name);
			bool last = i == segs.Count - 1;
			if (s.index < 0)
			{
				if (last) set(obj, Convert(raw, mt, ctx));
				else set(obj, SetPath(get(obj) ?? Create(mt), mt, segs, i + 1, raw, ctx));
				return obj;
			}
			object container = get(obj);
			if (mt.IsArray)
			{
				Type et = mt.GetElementType();
				Array a = container as Array;
				if (a == null || a.Length <= s.index)
				{
					Array n = Array.CreateInstance(et, s.index + 1);
					if (a != null) Array.Copy(a, n, a.Length);
					for (int k = a == null ? 0 : a.Length; k < n.Length; k++) n.SetValue(Create(et), k);
					a = n;
				}
				a.SetValue(last ? Convert(raw, et, ctx) : SetPath(a.GetValue(s.index) ?? Create(et), et, segs, i + 1, raw, ctx), s.index);
				set(obj, a);
			}
			else if (typeof(IList).IsAssignableFrom(mt))
			{
				Type et = mt.IsGenericType ? mt.GetGenericArguments()[0] : typeof(object);
				IList l = (IList)(container ?? Activator.CreateInstance(mt));
				while (l.Count <= s.index) l.Add(Create(et));
				l[s.index] = last ? Convert(raw, et, ctx) : SetPath(l[s.index] ?? Create(et), et, segs, i + 1, raw, ctx);
				set(obj, l);
			}
			else throw new Exception(s.name + " is not an array or list");
			return obj;
		}

		static object Create(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return null;
			try { return Activator.CreateInstance(t, true); }
			catch (Exception) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		// ---- values ----
		static object Convert(string raw, Type t, Ctx ctx)
		{
			if (raw == "null") return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (raw.StartsWith("[") && raw.EndsWith("]") && t != typeof(string))
			{
				List<string> parts = Split(raw.Substring(1, raw.Length - 2), ';');
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(t.GetElementType(), parts.Count);
					for (int i = 0; i < parts.Count; i++) a.SetValue(Convert(parts[i], t.GetElementType(), ctx), i);
					return a;
				}
				IList l = (IList)Activator.CreateInstance(t);
				Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				foreach (string p in parts) l.Add(Convert(p, et, ctx));
				return l;
			}
			if (t == typeof(string)) return Unquote(raw);
			if (raw.StartsWith("@"))
			{
				GameObject go = Lookup(ctx, raw.Substring(1));
				if (go == null) throw new Exception("no object " + raw);
				object r = ObjectAs(go, t);
				if (r == null) throw new Exception(raw + " has no " + t.Name);
				return r;
			}
			int colon = raw.IndexOf(':');
			if (colon > 0 && !raw.StartsWith("\""))
			{
				string kind = raw.Substring(0, colon), name = Unquote(raw.Substring(colon + 1));
				switch (kind)
				{
					case "prefab":
						GameObject p = GetPrefab(name);
						if (p == null) return null;
						object r = ObjectAs(p, t);
						if (r == null) throw new Exception("prefab " + name + " has no " + t.Name);
						return r;
					case "sprite": return Asset(typeof(Sprite), name);
					case "clip": return Asset(typeof(AudioClip), name);
					case "material": return Asset(typeof(Material), name);
					case "texture": return Asset(typeof(Texture).IsAssignableFrom(t) && t != typeof(Texture) ? t : typeof(Texture2D), name);
				}
			}
			if (typeof(Object).IsAssignableFrom(t) && (t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material) || typeof(Texture).IsAssignableFrom(t)))
				return Asset(t, Unquote(raw));
			return ConvertConstant(Unquote(raw), t);
		}

		/// An object reference as the wanted type: the GameObject, its Transform, or its component of that type.
		internal static object ObjectAs(Object o, Type t)
		{
			if (!o) return null;
			if (t.IsInstanceOfType(o) && !(o is GameObject && t != typeof(GameObject) && t != typeof(Object) && t != typeof(object))) return o;
			GameObject go = o as GameObject ?? (o as Component)?.m_go;
			if (go == null) return null;
			if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object)) return go;
			if (typeof(Component).IsAssignableFrom(t) || t.IsInterface) return go.GetComponent(t);
			return null;
		}

		/// A plain value: number, bool, enum name, string, x,y[,z[,w]] vectors, r,g,b[,a] colours.
		internal static object ConvertConstant(string s, Type t)
		{
			if (t == typeof(string) || t == typeof(object)) return s;
			if (s == null || s == "null") return t.IsValueType ? Activator.CreateInstance(t) : null;
			Type u = Nullable.GetUnderlyingType(t);
			if (u != null) t = u;
			if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(int)) return (int)double.Parse(s, Inv);
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(double.Parse(s, Inv), t, Inv);
			float[] f = Floats(s);
			float F(int i, float d) { return i < f.Length ? f[i] : d; }
			if (t == typeof(Vector2)) return new Vector2(F(0, 0f), F(1, 0f));
			if (t == typeof(Vector3)) return new Vector3(F(0, 0f), F(1, 0f), F(2, 0f));
			if (t == typeof(Vector4)) return new Vector4(F(0, 0f), F(1, 0f), F(2, 0f), F(3, 0f));
			if (t == typeof(Color)) return new Color(F(0, 0f), F(1, 0f), F(2, 0f), F(3, 1f));
			if (t == typeof(Quaternion)) return f.Length == 1 ? Quaternion.Euler(0f, 0f, f[0]) : new Quaternion(F(0, 0f), F(1, 0f), F(2, 0f), F(3, 1f));
			if (t == typeof(Rect)) return new Rect(F(0, 0f), F(1, 0f), F(2, 0f), F(3, 0f));
			if (t == typeof(ParticleSystem.MinMaxGradient)) return new ParticleSystem.MinMaxGradient(new Color(F(0, 0f), F(1, 0f), F(2, 0f), F(3, 1f)));
			throw new Exception("cannot read '" + s + "' as " + t.Name);
		}

		static float[] Floats(string s)
		{
			string[] p = s.Split(',');
			float[] f = new float[p.Length];
			for (int i = 0; i < p.Length; i++) f[i] = float.Parse(p[i].Trim(), Inv);
			return f;
		}

		// ---- tokens ----
		static List<string> Tokenize(string line)
		{
			List<string> tokens = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool q = false, any = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '\\' && q && i + 1 < line.Length) { sb.Append(c).Append(line[++i]); continue; }
				if (c == '"') { q = !q; sb.Append(c); any = true; continue; }
				if (!q && char.IsWhiteSpace(c)) { if (any) { tokens.Add(sb.ToString()); sb.Clear(); any = false; } continue; }
				sb.Append(c); any = true;
			}
			if (any) tokens.Add(sb.ToString());
			return tokens;
		}
		static Dictionary<string, string> Options(List<string> tk, int from)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			for (int i = from; i < tk.Count; i++)
			{
				int eq = tk[i].IndexOf('=');
				if (eq > 0) d[tk[i].Substring(0, eq)] = Unquote(tk[i].Substring(eq + 1));
			}
			return d;
		}
		static List<string> Split(string s, char sep)
		{
			List<string> parts = new List<string>();
			if (s.Trim().Length == 0) return parts;
			StringBuilder sb = new StringBuilder();
			bool q = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && q && i + 1 < s.Length) { sb.Append(c).Append(s[++i]); continue; }
				if (c == '"') q = !q;
				if (c == sep && !q) { parts.Add(sb.ToString().Trim()); sb.Clear(); continue; }
				sb.Append(c);
			}
			parts.Add(sb.ToString().Trim());
			return parts;
		}
		internal static string Unquote(string s)
		{
			if (s == null || s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
			StringBuilder sb = new StringBuilder();
			for (int i = 1; i < s.Length - 1; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length - 1)
				{
					char n = s[++i];
					sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
