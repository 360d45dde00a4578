/// <summary>
/// Mount a weapon on a side of the block.
/// </summary>
public class Achievement33 : BaseAchievement
{
	public static void Progress()
	{
		Complete(33);
	}
}
