/*
 * Shows story achievement progress as the horizontal scale of this object and passes the completed
 * count on to GameSave's Steam achievement calls.
 */
using UnityEngine;

public class TotalAchievementsProgress : MonoBehaviour {
	
	public TotalAchievementsProgress ()
	{
	}

// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateProgress() {
		uint completed = GameSave.GetCompletedAchievementNum();
		// The uint count is cast to float so the ratio keeps its fraction, e.g. 30 of 60 gives
		// 0.5. It is not clamped.
		float p = (float)completed / BaseAchievement.STORY_ACHIEVEMENTS_COUNT;
		transform.localScale = new Vector3(p, 1f, 1f);
		// Passes the completed count with the values 60 and 120 for first arguments 2 and 3.
		GameSave.OpenSteamAchievement(2, completed, 60u, false);
		GameSave.OpenSteamAchievement(3, completed, 120u, false);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show() {
		gameObject.SetActive(true);
	}
}
