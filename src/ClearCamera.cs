using UnityEngine;

public class ClearCamera : MonoBehaviour
{
	private Camera m_camera;

	void Awake()
	{
		m_camera = GetComponent<Camera>();
	}

	void UpdateRenderTextureResolution()
	{
		float _k = 1f;

		if (m_camera != null)
		{
			int _w = Mathf.Min((int)(Screen.width * _k), 2048);
			int _h = Mathf.Min((int)(Screen.height * _k), 2048);
			RenderTexture _rt = m_camera.targetTexture;
			_rt.width = _w;
			_rt.height = _h;

			m_camera.orthographicSize = _h / 200f * 1.041696f;
			m_camera.aspect = (float)_w / _h * 1.922024f;
		}
	}

	/// <summary>
	/// Fatality view keeps ragdoll, background, decal and FX layers, and drops weapons and bullets.
	/// </summary>
	public void FatalityMode()
	{
		int _mask = LayerMask.GetMask("ragdoll", "ragdoll_arms", "ragdoll_legs", "background", 
			"fatality", "decals", "FX");
		m_camera.cullingMask = _mask;
	}

	/// <summary>
	/// Normal view adds weapons, bullets, water and Default back in.
	/// </summary>
	public void NormalMode()
	{
		int _mask = LayerMask.GetMask("ragdoll", "ragdoll_arms", "ragdoll_legs", "background", 
			"decals", "weapon", "Water", "Default", "FX", "bullet", "bullet_ignore_ragdoll", "ignore_collision");
		m_camera.cullingMask = _mask;
	}

}
