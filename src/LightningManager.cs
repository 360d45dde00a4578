using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lightning (tesla) towers work in pairs: the list holds them in the order they were made, so
/// towers 0 and 1 are a pair, 2 and 3 the next, and so on.
/// </summary>
public static class LightningManager {

	private static List<GameObject> m_lightnings = new List<GameObject>();

	public static void AddLightnings(GameObject _obj)
	{
		m_lightnings.Add(_obj);
	}

	public static void RemoveLightnings(GameObject _obj)
	{
		m_lightnings.Remove(_obj);
	}

	/// <summary>
	/// True while the last tower has no partner yet, so a second one must be made.
	/// </summary>
	public static bool needLightning()
	{
		RemoveMissing();
		return m_lightnings.Count % 2 == 1;
	}

	/// <summary>
	/// The tower paired with _obj, or null while it has none.
	/// </summary>
	public static GameObject GetPair(GameObject _obj)
	{
		RemoveMissing();
		int index = m_lightnings.IndexOf(_obj);
		if (index < 0)
		{
			return null;
		}
		int pairIndex = index % 2 == 0 ? index + 1 : index - 1;
		return pairIndex < m_lightnings.Count ? m_lightnings[pairIndex] : null;
	}

	/// <summary>
	/// Forgets towers that are destroyed or no longer on the grid (a silent clear, as when a room
	/// is loaded, does not sell them one by one).
	/// </summary>
	private static void RemoveMissing()
	{
		GameObject gridObj = GameObject.Find("PlacementGrid");
		List<GameObject> onGrid = gridObj != null ? gridObj.GetComponent<PlacementGrid>().GetObjects() : null;
		m_lightnings.RemoveAll(o => o == null || (onGrid != null && !onGrid.Contains(o)));
	}
}
