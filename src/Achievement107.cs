using UnityEngine;

/// <summary>
/// Let one bug monster bite the dummy 10 times.
/// </summary>
public class Achievement107 : BaseAchievement
{
	const int BITES = 10;

	public static void Progress(GameObject monster)
	{
		AddProgress(107, monster, 1, BITES);
	}
}
