/// <summary>
/// Let the piranhas of a pool use up all their bites. The pool reports the used share of its
/// fishes' ammo, 0 when full and 1 when empty.
/// </summary>
public class Achievement69 : BaseAchievement
{
	public static void Progress(float usedAmmo)
	{
		if (usedAmmo >= 1f)
		{
			Complete(69);
		}
	}
}
