/*
 * Builds a flat quad mesh centred on the object from its width and height. Awake builds it once,
 * and SetWidth or SetHeight rebuild it in place.
 */
using UnityEngine;

/// <summary>
/// A quad mesh centred on its object, rebuilt when its width or height is set.
/// </summary>
public class MeshQuad : MonoBehaviour {

	[SerializeField]
	private float m_width = 1f;
	[SerializeField]
	private float m_height = 1f;

	private Mesh m_mesh;

	private void Awake() {
		Build();
	}

	public void SetHeight(float _height) {
		m_height = _height;
		Build();
	}

	public void SetWidth(float _width) {
		m_width = _width;
		Build();
	}

	private void Build() {
		if(m_mesh == null) {
			m_mesh = GetComponent<MeshFilter>().mesh;
		}

		// Half sizes put the centre at the origin; a width of 2 spans x from -1 to 1.
		float w = m_width / 2f;
		float h = m_height / 2f;

		m_mesh.Clear();
		m_mesh.vertices = new Vector3[] {
			new Vector3(-w, -h, 0),
			new Vector3(-w,  h, 0),
			new Vector3( w,  h, 0),
			new Vector3( w, -h, 0)
		};
		m_mesh.uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
		// Two triangles, 0-1-2 and 0-2-3, split the quad along its bottom-left to top-right
		// diagonal.
		m_mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		m_mesh.RecalculateBounds();
	}
}
