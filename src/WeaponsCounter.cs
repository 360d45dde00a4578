using UnityEngine;

/// <summary>
/// How many of each weapon may stand on the grid at once. Most weapons have no limit (max -1, and
/// the building panel then shows no number); the limited ones count down as they are placed and
/// their button is disabled at zero.
/// </summary>
public static class WeaponsCounter {

	public const int NO_LIMIT = -1;

	private static int[] m_maxCount = CreateMaxCounts();
	private static int[] m_count = new int[PlacementGrid.TOTAL_WEAPONS];

	/// <summary>
	/// The teleport limit is one pair, two objects (the panel shows it halved).
	/// </summary>
	private static int[] CreateMaxCounts()
	{
		int[] max = new int[PlacementGrid.TOTAL_WEAPONS];
		for (int i = 0; i < max.Length; i++)
		{
			max[i] = NO_LIMIT;
		}
		max[PlacementGrid.TELEPORT] = 2;
		max[PlacementGrid.BLOCK] = 1;
		max[PlacementGrid.HOOK] = 3;
		max[PlacementGrid.DISCO] = 1;
		max[PlacementGrid.MONSTRO] = 3;
		return max;
	}

	public static void Init()
	{
		m_maxCount = CreateMaxCounts();
		ResetCounters();
	}

	/// <summary>
	/// Nothing placed; called before a save is loaded.
	/// </summary>
	public static void ResetCounters()
	{
		for (int i = 0; i < m_count.Length; i++)
		{
			m_count[i] = 0;
		}
	}

	public static void AddWeapon(int _type)
	{
		if (IsKnown(_type))
		{
			m_count[_type]++;
		}
	}

	public static void RemoveWeapon(int _type)
	{
		if (IsKnown(_type) && m_count[_type] > 0)
		{
			m_count[_type]--;
		}
	}

	public static int GetWeaponMaxCount(int _type)
	{
		return IsKnown(_type) ? m_maxCount[_type] : NO_LIMIT;
	}

	/// <summary>
	/// NO_LIMIT for a weapon without a limit.
	/// </summary>
	public static int GetWeaponRemaining(int _type)
	{
		int max = GetWeaponMaxCount(_type);
		if (max == NO_LIMIT)
		{
			return NO_LIMIT;
		}
		return Mathf.Max(max - m_count[_type], 0);
	}

	public static bool IsWeaponEnded(int _type)
	{
		int max = GetWeaponMaxCount(_type);
		return max != NO_LIMIT && m_count[_type] >= max;
	}

	private static bool IsKnown(int _type)
	{
		return _type >= 0 && _type < PlacementGrid.TOTAL_WEAPONS;
	}
}
