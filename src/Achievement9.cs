/// <summary>
/// Hit the dummy with a mine while it lies on spikes.
/// </summary>
public class Achievement9 : BaseAchievement
{
	public static void Progress()
	{
		Complete(9);
	}
}
