/// <summary>
/// Saw the dummy 10 times.
/// </summary>
public class Achievement25 : BaseAchievement
{
	const int HITS = 10;

	public static void Start()
	{
		AddProgress(25, "hits", 1, HITS);
	}
}
