using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes the hatches that weapons slide into when they run out of ammo, and removes them when the
/// round is cleared.
/// </summary>
public class WeaponsHideManager : MonoBehaviour {

	[SerializeField]
	private GameObject m_hiderPrefab;

	private List<GameObject> m_hiders = new List<GameObject>();

	void Awake()
	{
		// Hiders are made during the round in the game scene; they stay under this manager.
		DontDestroyOnLoad(gameObject);
	}

	public GameObject CreateHider(Vector3 _pos, Quaternion _rotation)
	{
		GameObject hider = Instantiate<GameObject>(m_hiderPrefab, _pos, _rotation, transform);
		hider.SetActive(true);
		m_hiders.Add(hider);
		return hider;
	}

	public void DestroyAllHiders()
	{
		for (int i = 0; i < m_hiders.Count; i++)
		{
			if (m_hiders[i] != null)
			{
				Destroy(m_hiders[i]);
			}
		}
		m_hiders.Clear();
	}
}
