/// <summary>
/// Pull a shuriken into a black hole.
/// </summary>
public class Achievement67 : BaseAchievement
{
	public static void Progress()
	{
		Complete(67);
	}
}
