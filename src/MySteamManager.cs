//data
using UnityEngine;
using System.Text;

[DisallowMultipleComponent]
class MySteamManager : MonoBehaviour
{
	static MySteamManager s_instance = null;
	static bool s_EverInialized = false;
	static bool m_bInitialized = false;
	public const int HAPPY_ROOM_APP_ID = 0;

	/// <summary>
	/// Reads m_bInitialized, which no member of this class sets, so it reports its initial false.
	/// </summary>
	public static bool Initialized {
		get { return m_bInitialized; }
	}

	static void SteamAPIDebugTextHook (int nSeverity, StringBuilder pchDebugText)
	{
		UnityEngine.Debug.LogWarning (pchDebugText);
	}

	protected void Awake ()
	{
	} 

	void OnEnable ()
	{
	}

	protected void OnDestroy ()
	{
	}

	protected void Update ()
	{
	}

    public static string GetSteamUILanguage()
    {
        // Returns the fixed string "english" without querying anything.
        return "english";
    }

	public static void SetAchievement (string id)
	{
		
	}

	public static void StoreStats ()
	{
		
	}

	public static void SetStat (string id, uint param1)
	{
		
	}
}
