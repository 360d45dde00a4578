// Stand-in for the Unity engine: Sprite, Material, Mesh, AudioClip. Art is blank: they hold the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		internal Sprite() { }

		/// <summary>A blank named sprite (the layout's sprite:NAME).</summary>
		internal Sprite(string name)
		{
			this.name = name;
			rect = new Rect(0f, 0f, 100f, 100f);
			pivot = new Vector2(50f, 50f);
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>In pixels, as Unity's.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
				Vector2 offset = new Vector2(size.x * 0.5f - pivot.x / pixelsPerUnit, size.y * 0.5f - pivot.y / pixelsPerUnit);
				return new Bounds(new Vector3(offset.x, offset.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}

		/// <summary>pivot is relative to the rect (0..1), as Unity's.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.name = texture != null ? texture.name : "";
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y);
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		internal Material() { }

		/// <summary>A blank named material (the layout's material:NAME).</summary>
		internal Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source.m_colors) m_colors[kv.Key] = kv.Value;
			foreach (var kv in source.m_floats) m_floats[kv.Key] = kv.Value;
			foreach (var kv in source.m_vectors) m_vectors[kv.Key] = kv.Value;
			foreach (var kv in source.m_textures) m_textures[kv.Key] = kv.Value;
		}

		/// <summary>"_Color"; white until set (as a sprite material's).</summary>
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string name)
		{
			Color c;
			if (m_colors.TryGetValue(name, out c)) return c;
			return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color value) { m_colors[name] = value; }

		public float GetFloat(string name)
		{
			float f;
			return m_floats.TryGetValue(name, out f) ? f : 0f;
		}

		public void SetFloat(string name, float value) { m_floats[name] = value; }

		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetInt(string name, int value) { SetFloat(name, value); }

		public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }

		public void SetTexture(string name, Texture value) { m_textures[name] = value; }

	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		int[] m_triangles = new int[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];

		public Mesh() { }

		/// <summary>Getters return copies, as Unity's.</summary>
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		/// <summary>
		/// This stub checks no indices and leaves bounds as they were; Unity logs an error for
		/// indices past the vertex count and recalculates bounds when triangles are set.
		/// </summary>
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = value != null ? (int[])value.Clone() : new int[0]; } }
		/// <summary>
		/// There is no length check in this stub; Unity logs an error when the uv or colors length
		/// differs from the vertex count.
		/// </summary>
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_triangles = new int[0];
			m_uv = new Vector2[0];
			m_colors = new Color[0];
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (Vector3 v in m_vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			bounds = b;
		}

	}

	public class AudioClip : Object
	{
		internal AudioClip() { }

		/// <summary>A blank named clip (the layout's clip:NAME) of the given length in seconds.</summary>
		internal AudioClip(string name, float length = 1f)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; internal set; }
		/// <summary>
		/// Only returns true in this stub; Unity frees the clip's loaded sample data.
		/// </summary>
		public bool UnloadAudioData() { return true; }
	}
}
