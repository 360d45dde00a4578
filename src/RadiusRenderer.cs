/*
 * Builds a flat ring, or an arc, in this object's MeshFilter mesh. Every frame, Setup places 50
 * steps over DEGREES_TO_DRAW degrees, each with an inner point at m_radius1 and an outer point
 * m_radius2 further out. Draw then replaces the mesh's vertices and triangles. A radius of zero or
 * less skips both steps and leaves the last mesh in place.
 */
using UnityEngine;

public class RadiusRenderer : MonoBehaviour {
    public Color color = new Color(1f, 1f, 1f, 1f);

    private const int DOTS_COUNT = 50;
    /// <summary>
    /// This value is never assigned, so drawing starts at 0 degrees, on the +x axis.
    /// </summary>
    private float DEGREES_OFFSET;
    private float DEGREES_TO_DRAW = 360f;

    public float m_radius1 = 2f;
    private float m_radius2 = 0.04f;

    private int m_vertCount;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Color[] colors;
    private int[] indexes;

	void Start () {
	
	}

    void Update()
    {
        if (m_radius1 <= 0)
            return;

        Setup();
        Draw();
    }

    private void Draw()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = indexes;
    }

    private void Setup()
    {
        // Two vertices per step give 100 vertices and 300 triangle indices.
        m_vertCount = DOTS_COUNT * 2;

        vertices = new Vector3[m_vertCount];
        colors = new Color[m_vertCount];
        normals = new Vector3[m_vertCount];
        indexes = new int[m_vertCount * 3];

        float deg = DEGREES_OFFSET;
        // A full circle gives 7.2 degrees per step; a 180 degree arc gives 3.6.
        float delta = DEGREES_TO_DRAW / DOTS_COUNT;

        for (int i = 0; i < m_vertCount; i += 2)
        {
            float x = Mathf.Cos(deg / 180f * Mathf.PI);
            float y = Mathf.Sin(deg / 180f * Mathf.PI);

            Vector3 v1 = new Vector3(x * m_radius1, y * m_radius1, 0);
            Vector3 v2 = new Vector3(x * (m_radius1 + m_radius2), y * (m_radius1 + m_radius2), 0);

            vertices[i] = v1;
            vertices[i + 1] = v2;

            colors[i] = new Color();
            colors[i + 1] = new Color();
            normals[i] = new Vector3();
            normals[i + 1] = new Vector3();

            deg += delta;
        }

        int currI = 0;

        // Each vertex starts one triangle with the next two, wrapping at the end, so i = 99 uses 0
        // and 1.
        for (int i = 0; i < m_vertCount; i++)
        {
            int i2 = i + 1;
            int i3 = i + 2;

            if (i2 >= m_vertCount)
                i2 -= m_vertCount;
            if (i3 >= m_vertCount)
                i3 -= m_vertCount;

            // Swapping the first two indices on even i gives every triangle the same winding, so
            // all of them face the same way.
            if (i % 2 > 0)
            {
                indexes[currI] = i;
                indexes[currI + 1] = i2;
                indexes[currI + 2] = i3;
            }
            else
            {
                indexes[currI + 1] = i;
                indexes[currI] = i2;
                indexes[currI + 2] = i3;
            }
            currI += 3;
        }
    }

    public void SetDegreToDraw(float _val)
    {
        // Values are clamped to 0 to 360 degrees.
        if (_val < 0f)
            _val = 0f;
        if (_val > 360f)
            _val = 360f;

        DEGREES_TO_DRAW = _val;
    }
}
