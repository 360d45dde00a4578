/// <summary>
/// Carry a dead dummy's part on the barrel's rocket.
/// </summary>
public class Achievement49 : BaseAchievement
{
	public static void Progress()
	{
		Complete(49);
	}
}
