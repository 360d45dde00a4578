using UnityEngine;

/// <summary>
/// Hit the dummy with 3 different mini lasers.
/// </summary>
public class Achievement101 : BaseAchievement
{
	const int LASERS = 3;

	public static void Progress(GameObject laserRay)
	{
		// Each ray counts once.
		if (GetProgress(101, laserRay) > 0f)
		{
			return;
		}
		SetProgress(101, laserRay, 1f);
		AddProgress(101, "lasers", 1, LASERS);
	}
}
