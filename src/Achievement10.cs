/// <summary>
/// Hit the dummy's head with a mine.
/// </summary>
public class Achievement10 : BaseAchievement
{
	public static void Progress()
	{
		Complete(10);
	}
}
