/// <summary>
/// Saw the dummy 100 times.
/// </summary>
public class Achievement26 : BaseAchievement
{
	const int HITS = 100;

	public static void Start()
	{
		AddProgress(26, "hits", 1, HITS);
	}
}
