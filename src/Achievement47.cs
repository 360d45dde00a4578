/// <summary>
/// Spend every charge of a black hole.
/// </summary>
public class Achievement47 : BaseAchievement
{
	public static void Progress()
	{
		Complete(47);
	}
}
