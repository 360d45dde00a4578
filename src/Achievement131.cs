/// <summary>
/// Clear the whole room at once.
/// </summary>
public class Achievement131 : BaseAchievement
{
	public static void Progress()
	{
		Complete(131);
	}
}
