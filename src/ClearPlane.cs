using UnityEngine;

public class ClearPlane : MonoBehaviour
{
	Material m_mat;
	Renderer m_renderer;

	// Use this for initialization
	void Start()
	{
		m_renderer = GetComponent<Renderer>();

		m_renderer.sortingOrder = 1014;
		m_renderer.sortingLayerName = "FX";
        DontDestroyOnLoad(gameObject);
	}

	public void SetOffset( float val )
	{
		// Fetched lazily so SetOffset works before Start; .material gives this renderer its own
		// material instance.
		if (!m_mat)
		{
			m_mat = GetComponent<MeshRenderer>().material;
		}
		m_mat.SetFloat("_offset", val);
    }
}
