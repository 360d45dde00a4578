/*
 * Runs the lab loop of building a weapon layout, launching it at a ragdoll and clearing back to
 * building. Start registers this component as the static instance, looks up the scene managers by
 * object name and keeps itself alive across scene loads, so all later calls go to the same object.
 * LoadGameScene limits launches with locked weapons by a stored start counter, StartGame and
 * StartAllWeapons begin play, and StopPlayWithMode hands off to the clear screen. AfterClearScreen
 * resets every manager and saves the grid, and NewRagdoll or RecreateRagdoll ready the next round.
 * The m_inStop flag blocks starting or stopping again until NewRagdoll clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour {

    /// <summary>
    /// Values for the static m_state: StartAllWeapons sets play, stopping and clearing set build,
    /// and IsFatalityNow tests for fatality.
    /// </summary>
    public const string PLAY_MODE = "play";
    public const string BUILD_MODE = "build";
    public const string MENU_MODE = "menu";
    public const string FATALITY_MODE = "fatality";

    /// <summary>
    /// Assigned in Start, so instance is null before the first Start has run.
    /// </summary>
    private static Game _instance;

    [SerializeField]
    private GameObject m_endStartsDialogPref;
    /// <summary>
    /// Live copy of the end-of-starts dialog; it is destroyed before a new one is built, on
    /// purchase, after an ad reward and in OnDestroy.
    /// </summary>
    private GameObject m_endStartsDialog;

    public GameObject ragdoll_prefab;

    private PlacementGrid p_grid;
    private GameObject m_ragdollObj;
    private Ragdoll m_ragdollScript;
    private GUIManager m_guiManager;
    private HealthGUI m_healthGUI;
    private DecalManager m_decalManager;
    private DamagesManager m_damagesManager;
    private WeaponsHideManager m_weaponsHideManager;
    private FatalityManager m_fatalityManager;
    private GameBackground m_background;
    private ClearScreen m_clearScreen;
    private TeleportManager m_teleportManager;
    private ZeroGEffect m_zeroGEffect;
    private PauseMenu m_pauseMenu;
    private BuildingGUI m_buildingGUI;
    private bool m_inStop;
    private MaskManager m_maskManager;

    private static GAME_STATE m_gameState;
    /// <summary>
    /// Static launch allowance shared with the countStarts property; Start loads it from
    /// PlayerPrefs and LoadGameScene spends it.
    /// </summary>
    private static int m_countStarts;
    private static string m_state = BUILD_MODE;
    /// <summary>
    /// Starts granted per ad reward, so a count of 0 becomes 3.
    /// </summary>
    private static int m_countStartsAfterAds = 3;

    private int m_fixedUpdateCount;
    public static bool needSinglePrint;

    /// <summary>
    /// Public speed factor copied into Time.timeScale every frame; StopPlayWithMode puts it back to
    /// 1.
    /// </summary>
    public float m_timeSpeed = 1f;
    /// <summary>
    /// Id given to the next ragdoll, starting at 1 and rising by one per CreateRagdoll.
    /// </summary>
    private int m_ragdollId = 1;
    /// <summary>
    /// Lets LoadGameScene show the dialog once; the next call, made from the dialog's play button,
    /// goes on without it.
    /// </summary>
    private bool m_needShowDialog = true;

    public static Game instance
    {
        get { return _instance; }
    }

    public GUIManager guiManager
    {
        get { return m_guiManager; }
    }

    public DecalManager decalManager
    {
        get { return m_decalManager; }
    }

    public PlacementGrid placementGrid
    {
        get { return p_grid; }
    }

    public BuildingGUI buildingGUI
    {
        get { return m_buildingGUI; }
    }

    public DamagesManager damagesManager
    {
        get { return m_damagesManager; }
    }

    public FatalityManager fatalityManager
    {
        get { return m_fatalityManager; }
    }

    public static string state
    {
        get { return m_state; }
        set { m_state = value; }
    }

    public int countStarts
    {
        get { return m_countStarts; }
    }

    void Start ()
    {
        _instance = this;
        QualitySettings.vSyncCount = 0;
        // Frame rate is capped here because vSync, which would otherwise override targetFrameRate,
        // is turned off on the line above.
        Application.targetFrameRate = 30;
        WeaponsCounter.Init();
        p_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
        m_guiManager = GameObject.Find("Canvas").GetComponent<GUIManager>();
        // The GUI manager has to be initialised before its health GUI is fetched.
        m_guiManager.Init();
        m_healthGUI = m_guiManager.GetHealthGUI();
        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_damagesManager = GameObject.Find("DamagesManager").GetComponent<DamagesManager>();
        m_fatalityManager = GameObject.Find("FatalityManager").GetComponent<FatalityManager>();
        m_background = GameObject.Find("GameBackground").GetComponent<GameBackground>();
        m_clearScreen = GameObject.Find("ClearScreen").GetComponent<ClearScreen>();
        m_weaponsHideManager = GameObject.Find("WeaponsHideManager").GetComponent<WeaponsHideManager>();
        m_teleportManager = GameObject.Find("Managers").GetComponent<TeleportManager>();
        m_zeroGEffect = GameObject.Find("ZeroGEffect").GetComponent<ZeroGEffect>();
        m_buildingGUI = GameObject.Find("BuildingGUI_mobile").GetComponent<BuildingGUI>();

        // PlayerPrefs gives 0 when the key has never been saved, so a first run has no stored
        // starts.
        m_countStarts = PlayerPrefs.GetInt("countStarts");
        FullStartsManager.instance.SetCountStarts(m_countStarts);

        p_grid.Initialise();
        // Keeps the manager references valid across the scene loads in LoadGameScene and
        // AfterClearScreen.
        DontDestroyOnLoad(gameObject);

        m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
        m_pauseMenu = GameObject.Find("Canvas").GetComponent<PauseMenu>();

        if (!Application.isMobilePlatform && MySteamManager.Initialized)
        {
            string personaName = Steamworks.SteamFriends.GetPersonaName();
            Debug.Log(personaName);
        }

        // Save data and mode-specific content load before NewRagdoll opens the doors and applies
        // the skin.
        GameMode.LoadGame();
        NewRagdoll();
        HelmetManager.instance.SetHelmetShowing();
        MusicController.PlayMenuMusic();
    }

    void OnDestroy()
    {
        if (m_endStartsDialog != null)
        {
            Destroy(m_endStartsDialog);
        }
    }

    void Update ()
    {
        Time.timeScale = m_timeSpeed;
    }

    void FixedUpdate()
    {
        BaseWeapon.NEED_PRINT = true;
        m_fixedUpdateCount++;
    }

    public void CreateRagdoll()
    {
        // Spawns the ragdoll prefab at (0, 1.8, 0) and links it to the health GUI before it
        // initialises itself. The tutorial is rebuilt while progress is below COMPLETED, and skin
        // and helmet are then applied to the new body.
        m_ragdollObj = Instantiate<GameObject>(ragdoll_prefab, new Vector3(0f, 1.8f, 0f), Quaternion.identity);
        m_ragdollObj.name = "ragdoll";
        m_ragdollScript = m_ragdollObj.GetComponent<Ragdoll>();
        m_healthGUI.Init(m_ragdollScript);
        m_ragdollScript.Init();
        m_ragdollScript.SetId(m_ragdollId);
        m_ragdollId++;
        if (GameSave.GetTutorialProgress() < TutorialState.COMPLETED)
        {
            m_guiManager.CreateTutorial(true);
        }
        m_guiManager.InitDamageStats();
        SkinManager.instance.SetCurrentSkin(false);
        HelmetManager.instance.SetHelmetShowing();
    }

    /// <summary>
    /// Returns the id the next ragdoll will get, so after the first CreateRagdoll this is 2.
    /// </summary>
    public int GetRagdollNumber()
    {
        return m_ragdollId;
    }

    /// <summary>
    /// Stops the health GUI and records damage stats while the ragdoll still exists, then drops
    /// both references so later null checks such as ReduceZeroG see it as gone.
    /// </summary>
    private void DestroyRagdoll()
    {
        m_healthGUI.Stop();
        m_guiManager.UpdateDamageStats();
        m_ragdollScript = null;
        Destroy(m_ragdollObj);
        m_ragdollObj = null;
    }

    public Vector3 GetRagdollPos()
    {
        return m_ragdollScript.GetPos();
    }

    public Ragdoll GetRagdoll()
    {
        return m_ragdollScript;
    }

    /// <summary>
    /// Without the full version, a layout with a locked weapon costs one start. For example, with
    /// one start left the first call drops the count to 0 and loads the scene. The next call shows
    /// the dialog and returns without loading. Pressing its play button calls this method again
    /// with the flag now cleared, so the locked weapon is deleted, the flag is reset and the scene
    /// loads. A layout with no locked weapon always loads and spends nothing.
    /// </summary>
    public void LoadGameScene()
    {
        if (!IAPManager.HasFullVersion())
        {
            if (m_endStartsDialog != null)
            {
                Destroy(m_endStartsDialog);
            }

            if (p_grid.IsHaveLockedWeapon() && m_countStarts > 0)
            {
                m_countStarts--;
                FullStartsManager.instance.SetCountStarts(m_countStarts);
            }
            else
            {
                if (m_needShowDialog && p_grid.IsHaveLockedWeapon())
                {
                    m_endStartsDialog = Instantiate<GameObject>(m_endStartsDialogPref);
                    m_endStartsDialog.transform.position = Vector3.zero;
                    m_endStartsDialog.transform.SetParent(GameObject.Find("Canvas").transform);
                    m_endStartsDialog.transform.localScale = Vector3.one;
                    // The play button re-enters this method and the ads button starts an ad; the
                    // ads button is enabled only while an ad is available.
                    m_endStartsDialog.transform.Find("playHolder").Find("play").GetComponent<Button>().onClick.AddListener(LoadGameScene);
                    m_endStartsDialog.transform.Find("buyHolder").Find("buy").GetComponent<Button>().onClick.AddListener(StartPurchase);
                    Button adsButton = m_endStartsDialog.transform.Find("adsHolder").Find("ads").GetComponent<Button>();
                    adsButton.onClick.AddListener(ShowAds);
                    CheckAdsButtonInteractable();
                    m_needShowDialog = false;
                    return;
                }
                p_grid.DeleteLockedWeapon();
            }
            m_needShowDialog = true;
        }
        m_guiManager.ShowGUI(2);
        SceneManager.LoadScene("game_scene");
    }

    /// <summary>
    /// Ignored while a stop is in progress; otherwise drops the ragdoll, closes the doors and sells
    /// the selected weapon before play begins.
    /// </summary>
    public void StartGame()
    {
        if (m_inStop)
        {
            return;
        }
        m_ragdollScript.Drop();
        m_background.CloseDoors();
        p_grid.TrySellSelectedWeapon();
        p_grid.IgnoreSelection();
        m_guiManager.StartGame();
        Achievement128.StartTest();
        MusicController.PlayGameMusic();
    }

    /// <summary>
    /// Switches the grid's weapons into play mode and state to play, unless a stop is in progress.
    /// </summary>
    public void StartAllWeapons()
    {
        if (!m_inStop)
        {
            p_grid.ResetSelection();
            m_state = PLAY_MODE;
            p_grid.AllWeaponsPlayMode();
            m_maskManager.GenerateMask();
            m_guiManager.GetIngameGUI().ShowStopButton();
        }
    }

    public void StopPlay()
    {
        HelmetManager.instance.RemoveCoroutines();
        StopPlayWithMode(ClearScreen.NEW_RAGDOLL);
    }

    /// <summary>
    /// Runs once per round: m_inStop makes repeat calls return until NewRagdoll clears it. It
    /// resets state and speed, then starts the clear screen with the given mode.
    /// </summary>
    public void StopPlayWithMode(int mode)
    {
        if (m_inStop)
        {
            return;
        }
        m_inStop = true;
        m_state = BUILD_MODE;
        m_timeSpeed = 1f;
        m_clearScreen.Clear(mode);
        p_grid.StopIgnoreSelection();
        m_teleportManager.DestroyCube();
        FatalitySound.BuildingMode();
        UISounds.PlayGuiButton();
        SpeedGameGUI.ResetSpeed();
        MusicController.PlayMenuMusic();
    }

    /// <summary>
    /// Loads the empty scene, clears rockets, blood, fatalities, hiders, zero-g and damage, and
    /// returns the GUI and grid to building mode. It then moves the tutorial forward and saves the
    /// layout to the sandbox or the normal slot, chosen by the current game mode.
    /// </summary>
    public void AfterClearScreen(int mode = -1)
    {
        SceneManager.LoadScene("empty_scene");
        GameObject.Find("Managers").GetComponent<RocketBulletManager>().Clear();
        m_guiManager.ShowGUI(GUIManager.GUI_BUILDING);
        m_guiManager.GetBuildingGUI().ShowExplosivesBlink(false);
        m_guiManager.GetBuildingGUI().ShowFiregunsBlink(false);
        m_guiManager.GetBuildingGUI().ShowMeleeWeaponsBlink(false);
        m_guiManager.GetBuildingGUI().ShowOtherWeaponsBlink(false);
        WallManager.Reset();
        m_guiManager.ResetAchievements();
        m_state = BUILD_MODE;
        p_grid.AllWeaponsBuildingMode();
        DestroyRagdoll();
        m_decalManager.DestroyAllBlood();
        m_fatalityManager.DestroyCurrFatality();
        m_maskManager.SetOn(false);
        m_weaponsHideManager.DestroyAllHiders();
        m_zeroGEffect.Stop();
        m_zeroGEffect.Clear();
        m_damagesManager.DestroyAllDamages();

        // Tutorial progress 4 or READY_TO_LAUNCH_WEAPONS moves to stage 5, and a completed
        // tutorial with euros above 0 moves to stage 9.
        if (GameSave.GetTutorialProgress() == 4 || GameSave.GetTutorialProgress() == TutorialState.READY_TO_LAUNCH_WEAPONS)
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetTutorialStage(5);
            GameSave.SetTutorialProgress(5);
        }
        if (PlayerMoney.GetEuros() > 0 && GameSave.GetTutorialProgress() == TutorialState.COMPLETED)
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetTutorialStage(9);
            GameSave.SetTutorialProgress(9);
        }

        if (GameMode.GetInSandbox())
        {
            p_grid._SaveSandboxObjects();
        }
        else
        {
            p_grid._SaveObjects();
        }
    }

    /// <summary>
    /// Clears the stop guard, so StartGame and StopPlayWithMode work again, opens the doors and
    /// applies the skin; the ragdoll object itself is made only by CreateRagdoll.
    /// </summary>
    public void NewRagdoll()
    {
        m_inStop = false;
        m_background.OpenDoors();
        SkinManager.instance.SetCurrentSkin(true);
    }

    public void RoundEnd()
    {
        m_guiManager.GetIngameGUI().StartButtonBlink();
        GameObject disco = p_grid.GetDisco();
        if (disco)
        {
            disco.GetComponent<Disco>().TurnOff();
        }
        if (GameSave.GetTutorialProgress() == TutorialState.READY_TO_LAUNCH_WEAPONS)
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetTutorialStage(4);
            GameSave.SetTutorialProgress(4);
        }
    }

    public void ZeroG()
    {
        m_ragdollScript.ZeroG();
    }

    /// <summary>
    /// Does nothing when there is no ragdoll, for example after DestroyRagdoll.
    /// </summary>
    public void ReduceZeroG()
    {
        if (m_ragdollScript != null)
        {
            m_ragdollScript.ReduceZeroG();
        }
    }

    /// <summary>
    /// Acts only when the state changes: GAME hides the pause menu, MENU shows it, and any other
    /// state is only recorded.
    /// </summary>
    public void ChangeState(GAME_STATE _state)
    {
        if (m_gameState == _state)
        {
            return;
        }
        m_gameState = _state;
        switch (m_gameState)
        {
            case GAME_STATE.GAME:
                m_pauseMenu.Hide();
                break;
            case GAME_STATE.MENU:
                m_pauseMenu.Show();
                break;
        }
    }

    public static bool IsFatalityNow()
    {
        return state == FATALITY_MODE;
    }

    public void StartPurchase()
    {
        IAPManager.StartPurchase();
    }

    /// <summary>
    /// On purchase, closes the dialog, unlocks mobile weapons if they are locked and hides the
    /// starts counter.
    /// </summary>
    public void CompletePurchase()
    {
        if (m_endStartsDialog != null)
        {
            Destroy(m_endStartsDialog);
        }
        if (LockWeaponForMobile.isLock)
        {
            LockWeaponForMobile.Lock(false);
        }
        FullStartsManager.instance.HideCountMobileStarts();
    }

    /// <summary>
    /// Does nothing when no dialog is open; otherwise makes the ads button match
    /// AdsManager.IsAdsAvailable.
    /// </summary>
    public void CheckAdsButtonInteractable()
    {
        if (m_endStartsDialog != null)
        {
            Button adsButton = m_endStartsDialog.transform.Find("adsHolder").Find("ads").GetComponent<Button>();
            if (AdsManager.IsAdsAvailable())
            {
                adsButton.interactable = true;
            }
            else
            {
                adsButton.interactable = false;
            }
        }
    }

    private void ShowAds()
    {
        AdsManager.ShowAds();
    }

    public void PauseFromAds(bool isPause)
    {
    }

    /// <summary>
    /// Closes the dialog, adds the ad reward to the starts and saves the total under the key Start
    /// reads.
    /// </summary>
    public void AddFullStartsAfterAdsSucces()
    {
        if (m_endStartsDialog != null)
        {
            Destroy(m_endStartsDialog);
        }
        m_countStarts += m_countStartsAfterAds;
        FullStartsManager.instance.SetCountStarts(m_countStarts);
        PlayerPrefs.SetInt("countStarts", m_countStarts);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Removes the current ragdoll and reopens the round; CreateRagdoll still has to spawn the next
    /// body.
    /// </summary>
    public void RecreateRagdoll()
    {
        DestroyRagdoll();
        NewRagdoll();
    }
}
