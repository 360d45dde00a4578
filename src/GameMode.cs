/*
 * Holds the selected game mode in a static field that outlives scene loads. SetGameMode stores the
 * mode and loads a scene for it, and LoadGame and UpdateDamageRecord send save loading and damage
 * records to the story or sandbox store.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMode : MonoBehaviour {

    public const int M_NONE = 0;
    public const int M_LAB_STORY = 1;
    public const int M_LAB_SANDBOX = 2;

    public const int M_MAIN_MENU = 100;

    private static int m_mode = M_NONE;

	// Use this for initialization
	void Start ()
    {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public static void SetGameMode(int mode)
    {
        m_mode = mode;
        // Only M_MAIN_MENU opens the menu scene; every other value, M_NONE included, opens the
        // building scene.
        if(m_mode == M_MAIN_MENU)
        {
            SceneManager.LoadScene("main_menu");
        }
        else
        {
            SceneManager.LoadScene("building_scene_new");
        }
    }

    public int GetGameMode()
    {
        return m_mode;
    }

    public static bool GetInSandbox()
    {
        return m_mode == M_LAB_SANDBOX;
    }

    public static void LoadGame()
    {
        // Counters and achievement ids reset before the save loads; state is forced to build mode.
        // Only the story and sandbox modes load extra data.
        WeaponsCounter.ResetCounters();
        BaseAchievement.ResetNextID();
        GameSave.Load();
        Game.state = Game.BUILD_MODE;
        switch (m_mode)
        {
            case M_LAB_STORY:
                {
                    GameSave.LoadLabStory();
                }
                break;
            case M_LAB_SANDBOX:
                {
                    GameSave.LoadLabSandbox();
                }
                break;
        }
    }

    public static void UpdateDamageRecord(int val)
    {
        // A damage record is kept only in story or sandbox mode; other modes ignore the value.
        switch (m_mode)
        {
            case M_LAB_STORY:
                {
                    GameSave.UpdateLabStoryDamageRecord(val);
                }
                break;
            case M_LAB_SANDBOX:
                {
                    GameSave.UpdateLabSandboxDamageRecord(val);
                }
                break;
        }
    }
}
