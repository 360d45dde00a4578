/// <summary>
/// Activate black holes 10 times.
/// </summary>
public class Achievement78 : BaseAchievement
{
	const int ACTIVATIONS = 10;

	public static void Progress(int weaponType)
	{
		AddProgress(78, weaponType, 1, ACTIVATIONS);
	}
}
