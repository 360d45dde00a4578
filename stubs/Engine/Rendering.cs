// Stand-in for the Unity engine: renderers, mesh filter, text mesh, canvas and the camera (no rendering; values are kept).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		internal Material m_material;

		public Material material
		{
			get { if (ReferenceEquals(m_material, null)) m_material = (Material)Layout.NewAsset(typeof(Material), "Default-Material"); return m_material; }
			set { m_material = value; }
		}
		/// <summary>
		/// Unlike Unity, which bounds the drawn mesh or sprite in world space, these bounds are
		/// centred on the transform's position and sized by its lossy scale.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = Vector2.one;
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		/// <summary>
		/// Does nothing here, as no trail points are kept; in Unity it removes all the trail's
		/// points.
		/// </summary>
		public void Clear() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get { if (ReferenceEquals(sharedMesh, null)) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public TextAnchor anchor;
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	/// An orthographic camera: maps screen (1920x1080, or its target texture's size) and world points.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public float depth;
		public RenderTexture targetTexture;
		float m_aspect = -1f;

		public float aspect { get { return m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; } set { m_aspect = value; } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public static Camera main
		{
			get
			{
				// If no active camera is tagged MainCamera, this returns the first active enabled
				// camera; Unity returns null in that case.
				Camera first = null;
				foreach (Camera c in Engine.s_cameras)
				{
					if (c.m_destroyed || !c.m_enabled || !c.m_go.activeInHierarchy) continue;
					if (c.m_go.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public void Render() { }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2f, w = h * aspect;
			return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2f, w = h * aspect;
			return new Vector3(c.x + (v.x - 0.5f) * w, c.y + (v.y - 0.5f) * h, c.z + v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
		}
	}
}
