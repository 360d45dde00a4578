using UnityEngine;

/// <summary>
/// Achievement component with no behaviour.
/// </summary>
public class MySteamAchievements : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
}
