/// <summary>
/// Pull 3 bug monsters into one black hole; the count starts over when the black hole closes.
/// </summary>
public class Achievement105 : BaseAchievement
{
	const int MONSTERS = 3;

	public static void Progress()
	{
		AddProgress(105, "monsters", 1, MONSTERS);
	}

	public static void Reset()
	{
		SetProgress(105, "monsters", 0f);
	}
}
