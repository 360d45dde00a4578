using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What got stuck in the lab walls during a round (bolts); Reset removes it when the round is
/// cleared.
/// </summary>
public static class WallManager {

	private static List<GameObject> m_objectsOnWalls = new List<GameObject>();

	public static void AddObject(GameObject _obj)
	{
		m_objectsOnWalls.Add(_obj);
	}

	public static void Reset()
	{
		for (int i = 0; i < m_objectsOnWalls.Count; i++)
		{
			if (m_objectsOnWalls[i] != null)
			{
				Object.Destroy(m_objectsOnWalls[i]);
			}
		}
		m_objectsOnWalls.Clear();
	}
}
