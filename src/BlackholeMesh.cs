/*
 * Builds a 3 by 3 unit quad that shows the black hole's render texture, and passes the distortion
 * strength from Blackhole on to its material.
 */
using UnityEngine;

public class BlackholeMesh : MonoBehaviour {

    private Mesh     m_mesh;

    private Vector3[] m_vertices  = new Vector3[4];
    private int[]     m_triangles = new int[6];

    Vector3 m_direction           = new Vector3();

    private Vector2[] m_uv        = new Vector2[4];
    private float prevD;

    void Start () 
    {
        m_mesh = GetComponent<MeshFilter>().mesh;

        // The triangles 0-1-2 and 1-3-2 cover the square with the same winding.
        m_triangles[0] = 0;
        m_triangles[1] = 1;
        m_triangles[2] = 2;

        m_triangles[3] = 1;
        m_triangles[4] = 3;
        m_triangles[5] = 2;

        m_vertices[0]  = new Vector3(0.0f, 0.0f, 0.0f);
        m_vertices[1]  = new Vector3(0.0f, 3.0f, 0.0f);
        m_vertices[2]  = new Vector3(3.0f, 0.0f, 0.0f);
        m_vertices[3]  = new Vector3(3.0f, 3.0f, 0.0f);

        // The UVs map the full texture across the quad, corner for corner.
        m_uv[0]        = new Vector2(0.0f, 0.0f);
        m_uv[1]        = new Vector2(0.0f, 1.0f);
        m_uv[2]        = new Vector2(1.0f, 0.0f);
        m_uv[3]        = new Vector2(1.0f, 1.0f);

        m_mesh.vertices  = m_vertices;
        m_mesh.triangles = m_triangles;
        m_mesh.uv        = m_uv;

        Renderer  rend       = GetComponent<Renderer>();
        // The quad draws at order 30 on the FX sorting layer.
        rend.sortingOrder      = 30;

        rend.sortingLayerName  = "FX";
    }
    
    void Update () 
    {
    }

    public void SetTexture(RenderTexture rt)
    {
        MeshRenderer m_renderer = GetComponent<MeshRenderer>();
        m_renderer.material.SetTexture("_MainTex", rt);
    }

    public void SetDisplacement(float d)
    {
        // The material is written only when the value changes; prevD starts at zero, so a first
        // call with zero writes nothing. For d = 0.05, _mul becomes 0.05 and _offset becomes
        // (-0.025, -0.025).
        if(d != prevD)
        {
            MeshRenderer m_renderer = GetComponent<MeshRenderer>();
            m_renderer.material.SetFloat("_mul", d);
            m_renderer.material.SetVector("_offset", new Vector4(-d / 2.0f, -d / 2.0f));
            prevD = d;
        }
    }

}
