using UnityEngine;

/// <summary>
/// Base for scripts that read their transform every step; the transform is looked up once and kept.
/// </summary>
public class CachedTransform : MonoBehaviour
{
	private Transform m_cachedTransform;

	public Transform cachedTransform
	{
		get
		{
			// Looked up on first use, so it also works before Awake has run on a copy.
			if(m_cachedTransform == null)
			{
				m_cachedTransform = transform;
			}
			return m_cachedTransform;
		}
	}
}
