using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows every rocket still in flight, so that all of them are removed when the round is cleared.
/// </summary>
public class RocketBulletManager : MonoBehaviour {

	public static RocketBulletManager instance;

	private List<GameObject> m_bullets = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void AddBullet(GameObject _bullet)
	{
		// Rockets that have already gone are forgotten first.
		m_bullets.RemoveAll(b => b == null);
		m_bullets.Add(_bullet);
	}

	public void Clear()
	{
		for (int i = 0; i < m_bullets.Count; i++)
		{
			if (m_bullets[i] == null)
			{
				continue;
			}
			m_bullets[i].GetComponent<RocketBullet>().Dispose();
			Destroy(m_bullets[i]);
		}
		m_bullets.Clear();
	}
}
