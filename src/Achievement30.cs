/// <summary>
/// Keep black holes active for a minute in all. Each activation lasts Blackhole's active time;
/// activations that overlap count their shared time once.
/// </summary>
public class Achievement30 : BaseAchievement
{
	const float ACTIVE_TIME = 5f;
	const float TOTAL_TIME = 60f;

	public static void AddActivation(float time)
	{
		// The time already counted ends at "end"; only the part after it is new.
		float end = GetProgress(30, "end");
		float from = time > end ? time : end;
		float added = time + ACTIVE_TIME - from;
		if (added <= 0f)
		{
			return;
		}
		SetProgress(30, "end", time + ACTIVE_TIME);
		AddProgress(30, "total", added, TOTAL_TIME);
	}
}
