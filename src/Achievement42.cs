/// <summary>
/// Hit the dummy with 10 rocket explosions from one kind of launcher.
/// </summary>
public class Achievement42 : BaseAchievement
{
	const int EXPLOSIONS = 10;

	public static void Progress(int weaponType)
	{
		AddProgress(42, weaponType, 1, EXPLOSIONS);
	}
}
