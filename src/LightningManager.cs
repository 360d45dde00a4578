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
		Functions.RemoveMissing(m_lightnings);
		return m_lightnings.Count % 2 == 1;
	}

	/// <summary>
	/// The tower paired with _obj, or null while it has none.
	/// </summary>
	public static GameObject GetPair(GameObject _obj)
	{
		Functions.RemoveMissing(m_lightnings);
		return Functions.GetPair(m_lightnings, _obj);
	}
}
