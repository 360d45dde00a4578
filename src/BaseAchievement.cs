using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story achievements. Each AchievementN class is told of its events and completes itself here:
/// its id is its index in ACHIEVEMENTS_ORDER, under which GameSave keeps it completed. Progress
/// towards an achievement lasts for the session and is cleared by ResetNextID. Nothing is
/// completed in the sandbox lab, whose play never changes the story save.
/// </summary>
public class BaseAchievement
{
	/// <summary>
	/// Size of the saved completed-achievements array, and the total of the achievement bar.
	/// </summary>
	public const int STORY_ACHIEVEMENTS_COUNT = 120;

	/// <summary>
	/// With this many achievements done the sandbox lab opens.
	/// </summary>
	public const int SANDBOX_OPEN_COUNT = 10;

	/// <summary>
	/// The achievement numbers in story order; the index of a number is its id in GameSave.
	/// </summary>
	public static readonly List<int> ACHIEVEMENTS_ORDER = new List<int>
	{
		128, 33, 131, 9, 10, 25, 49, 42, 103, 69,
		70, 101, 26, 107, 111, 30, 47, 67, 78, 105
	};

	/// <summary>
	/// The weapons (PlacementGrid ids) each entry of ACHIEVEMENTS_ORDER opens, by the same index;
	/// each line names its achievement and the later ones that need its weapons. The mine is open
	/// from the start, and every weapon of the building panel is opened by one entry.
	/// </summary>
	public static readonly int[][] OPENED_WEAPONS = new int[][]
	{
		new int[] { PlacementGrid.BLOCK, PlacementGrid.CROSSBOW },          // 128, for 33 and 103
		new int[] { PlacementGrid.SPICKE, PlacementGrid.MINIGUN },          // 33, for 9
		new int[] { PlacementGrid.SAW, PlacementGrid.AXE },                 // 131, for 25 and 26
		new int[] { PlacementGrid.SPRING, PlacementGrid.SPRING_L, PlacementGrid.SPRING_R }, // 9
		new int[] { PlacementGrid.BARREL, PlacementGrid.SHOTGUN },          // 10, for 49
		new int[] { PlacementGrid.ROCKET, PlacementGrid.HOOK },             // 25, for 42
		new int[] { PlacementGrid.GRANATOMET, PlacementGrid.TELEPORT },     // 49
		new int[] { PlacementGrid.WATER_POOL, PlacementGrid.GUN },          // 42, for 69 and 70
		new int[] { PlacementGrid.MONSTRO, PlacementGrid.THUMBTACK },       // 103, for 107, 111 and 105
		new int[] { PlacementGrid.ICEGUN, PlacementGrid.FIREGUN },          // 69, for 70
		new int[] { PlacementGrid.MINI_LASER, PlacementGrid.GRAVITY },      // 70, for 101
		new int[] { PlacementGrid.STAKE, PlacementGrid.FIST },              // 101
		new int[] { PlacementGrid.SAWGUN, PlacementGrid.LIGHTNING },        // 26
		new int[] { PlacementGrid.BLACKHOLE, PlacementGrid.ACID },          // 107, for 30, 47, 67, 78 and 105
		new int[] { PlacementGrid.LASER, PlacementGrid.DISCO },             // 111
		new int[] { PlacementGrid.DEATHRAY },                               // 30
		new int[] { PlacementGrid.ZERO_GRAVITY },                           // 47
		new int[0], new int[0], new int[0]                                  // 67, 78, 105
	};

	/// <summary>
	/// Progress of the session, by achievement number and a key of the achievement's choice.
	/// </summary>
	static Dictionary<int, Dictionary<object, float>> s_progress = new Dictionary<int, Dictionary<object, float>>();

	/// <summary>
	/// Called before a game is loaded, so no progress of the last session counts.
	/// </summary>
	public static void ResetNextID()
	{
		s_progress.Clear();
	}

	public static int GetId(int number)
	{
		return ACHIEVEMENTS_ORDER.IndexOf(number);
	}

	public static bool IsCompleted(int number)
	{
		int id = GetId(number);
		return id >= 0 && GameSave.GetNextAchievementId(id) != id;
	}

	/// <summary>
	/// Completes the achievement once: it is saved, pays a euro and opens its weapons, the sound
	/// plays, the bar grows, and the sandbox opens when enough are done.
	/// </summary>
	protected static void Complete(int number)
	{
		if (GameMode.GetInSandbox() || IsCompleted(number))
		{
			return;
		}
		int id = GetId(number);
		if (id < 0)
		{
			return;
		}
		GameSave.CompleteAchievement(id);
		PlayerMoney.IncEuros(1);
		Debug.Log("Achievement " + number + " completed");
		UISounds.AchiveComplete();

		GameObject canvas = GameObject.Find("Canvas");
		GUIManager gui = canvas != null ? canvas.GetComponent<GUIManager>() : null;
		if (gui != null)
		{
			gui.GetAchievementProgress().UpdateProgress();
			foreach (int weapon in OPENED_WEAPONS[id])
			{
				gui.GetBuildingGUI().OpenWeapon(weapon);
			}
		}
		if (GameSave.GetCompletedAchievementNum() >= SANDBOX_OPEN_COUNT)
		{
			GameSave.OpenSandbox();
		}
		GameSave.Save();
	}

	protected static float GetProgress(int number, object key)
	{
		Dictionary<object, float> values;
		float value;
		if (s_progress.TryGetValue(number, out values) && values.TryGetValue(key, out value))
		{
			return value;
		}
		return 0f;
	}

	protected static void SetProgress(int number, object key, float value)
	{
		Dictionary<object, float> values;
		if (!s_progress.TryGetValue(number, out values))
		{
			values = new Dictionary<object, float>();
			s_progress.Add(number, values);
		}
		values[key] = value;
	}

	/// <summary>
	/// Adds to the progress under the key and completes the achievement when the total reaches
	/// the goal.
	/// </summary>
	protected static void AddProgress(int number, object key, float amount, float goal)
	{
		float value = GetProgress(number, key) + amount;
		SetProgress(number, key, value);
		if (value >= goal)
		{
			Complete(number);
		}
	}

	/// <summary>
	/// Sets a flag under the key and completes the achievement when all the flags of the goal are
	/// set.
	/// </summary>
	protected static void AddFlag(int number, object key, int flag, int allFlags)
	{
		int flags = (int)GetProgress(number, key) | flag;
		SetProgress(number, key, flags);
		if ((flags & allFlags) == allFlags)
		{
			Complete(number);
		}
	}
}
