/// <summary>
/// Start the first crash test.
/// </summary>
public class Achievement128 : BaseAchievement
{
	public static void StartTest()
	{
		Complete(128);
	}
}
