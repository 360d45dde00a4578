using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mini lasers work in pairs: the list holds them in the order they were made, so lasers 0 and
/// 1 are a pair, 2 and 3 the next, and so on.
/// </summary>
public static class MiniLaserManager {

	private static List<GameObject> m_lasers = new List<GameObject>();

	public static void AddLaser(GameObject _obj)
	{
		m_lasers.Add(_obj);
	}

	public static void RemoveLaser(GameObject _obj)
	{
		m_lasers.Remove(_obj);
	}

	/// <summary>
	/// True while the last laser has no partner yet, so a second one must be made.
	/// </summary>
	public static bool needLaser()
	{
		Functions.RemoveMissing(m_lasers);
		return m_lasers.Count % 2 == 1;
	}

	/// <summary>
	/// The laser paired with _obj, or null while it has none.
	/// </summary>
	public static GameObject GetPair(GameObject _obj)
	{
		Functions.RemoveMissing(m_lasers);
		return Functions.GetPair(m_lasers, _obj);
	}
}
