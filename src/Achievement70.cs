using UnityEngine;

/// <summary>
/// Let the same piranha pool bite a frozen dummy and a burning one.
/// </summary>
public class Achievement70 : BaseAchievement
{
	const int COLD = 1;
	const int FIRE = 2;

	public static void TrigerCold(GameObject pool)
	{
		AddFlag(70, pool, COLD, COLD | FIRE);
	}

	public static void TrigerFire(GameObject pool)
	{
		AddFlag(70, pool, FIRE, COLD | FIRE);
	}
}
