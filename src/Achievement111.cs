using UnityEngine;

/// <summary>
/// Start a round with 3 bug monsters. Every monster reports itself as the round starts, all in
/// the same frame, so they are counted by the time of that frame.
/// </summary>
public class Achievement111 : BaseAchievement
{
	const int MONSTERS = 3;

	public static void AddMonster()
	{
		AddProgress(111, Time.time, 1, MONSTERS);
	}
}
