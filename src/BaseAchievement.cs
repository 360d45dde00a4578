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
	/// Completes the achievement once: it is saved, the sound plays, the bar grows, and the
	/// sandbox opens when enough are done.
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
		Debug.Log("Achievement " + number + " completed");
		UISounds.AchiveComplete();

		GameObject canvas = GameObject.Find("Canvas");
		GUIManager gui = canvas != null ? canvas.GetComponent<GUIManager>() : null;
		if (gui != null)
		{
			gui.GetAchievementProgress().UpdateProgress();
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
