/*
 * Lists saved rooms, either local saves or workshop subscriptions, as instantiated buttons. It
 * also shows a details panel for the room picked: its preview image, its cost, and whether the
 * player's opened weapons, upgrade levels and money allow loading it. OnEnable runs Init once to
 * look up child objects by name, then always opens the local tab. The two tab methods rebuild
 * m_elements, and SelectRoom stores the path that the load, delete and share actions later act on.
 * Loading a workshop room starts a frame countdown in Update that ends in a screenshot named like
 * the preview file SelectRoom looks for in that mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadRoomGUI : MonoBehaviour
{
    private const int M_NONE = -1;
    private const int M_LOCAL = 1;
    private const int M_CLOUD = 2;

    public GameObject m_roomButtonPrefab;
    private GameObject m_list;
    private GameObject m_roomInfo;
    private GameObject m_shareRoomMenu;

    private List<GameObject> m_elements;

    private bool m_inited = false;

    /// <summary>
    /// Empty means nothing is selected, and load, delete and share do nothing while it is empty;
    /// SelectRoom sets it and nothing in this class empties it again.
    /// </summary>
    private string m_selectedRoomPath = string.Empty;
    private string m_selectedRoomImgPath = string.Empty;
    /// <summary>
    /// Suffix joined with an underscore to workshop room names, both for the preview file
    /// SelectRoom reads and for the screenshot name LoadSelectedRoom sets.
    /// </summary>
    private string SUB_ADD = "sub";

    private Text m_selectedRoomName;
    private Text m_selectedRoomCostDollars;
    private Text m_shareDescription;

    private Text m_tLoadRoom;
    private Text m_tLocal;
    private Text m_tCloud;
    private Text m_tNeedWeapons;
    private Text m_tNeedUpgrades;
    private Text m_tLoad;
    private Text m_tShare;
    private Text m_tShare2;
    private Text m_tDelete;
    private Text m_tBack;
    private Text m_tBack2;

    private GameObject m_loadRoom;
    private GameObject m_loadRoomCost;
    private GameObject m_shareRoom;
    private GameObject m_deleteRoom;

    private Image m_roomPreview;

    private Button m_localRooms;
    private Button m_cloudRooms;

    /// <summary>
    /// Starts at M_NONE until ShowLocalRooms or ShowWorkshopRooms sets M_LOCAL or M_CLOUD; SelectRoom
    /// and LoadSelectedRoom test for M_CLOUD.
    /// </summary>
    private int m_mode = M_NONE;

    private WeaponsChecker m_weaponsCheck;
    private WeaponsChecker m_upgradesCheck;

    private BuildingGUI m_buildingGUI;
    private UpgradesGUI m_upgradesGUI;

    /// <summary>
    /// Frames left before the pending screenshot, with 0 meaning none is pending; LoadSelectedRoom
    /// sets it to 5 and Update counts it down.
    /// </summary>
    private int m_screenshotIn = 0;
    private string m_screenshotName = string.Empty;

    /// <summary>
    /// Static, so subscribed workshop items are copied into saves once per process for every
    /// instance, not once per opening of the menu.
    /// </summary>
    private static bool CLOUD_SYNCED = false;

    /// <summary>
    /// Must run before any other method touches the cached fields, and is called only from OnEnable
    /// behind m_inited. Each Find and GetComponent expects the named child to exist, so renaming an
    /// object in the hierarchy throws here. It ends with UpdateText so labels are localized on
    /// first show.
    /// </summary>
    private void Init()
    {
        m_list = transform.Find("rooms_list").Find("panel").Find("list").gameObject;
        m_elements = new List<GameObject>();

        m_roomInfo = transform.Find("room_info").gameObject;
        m_roomInfo.SetActive(false);

        m_weaponsCheck = m_roomInfo.transform.Find("weapons_check").GetComponent<WeaponsChecker>();
        m_upgradesCheck = m_roomInfo.transform.Find("upgrades_check").GetComponent<WeaponsChecker>();

        m_shareRoom = m_roomInfo.transform.Find("share").gameObject;
        m_deleteRoom = m_roomInfo.transform.Find("delete").gameObject;

        m_loadRoom = m_roomInfo.transform.Find("load").gameObject;
        m_loadRoomCost = m_loadRoom.transform.Find("money_info").gameObject;

        m_selectedRoomName = m_roomInfo.transform.Find("name").GetComponent<Text>();
        m_selectedRoomCostDollars = m_roomInfo.transform.Find("cost_dollars").GetComponent<Text>();

        m_roomPreview = m_roomInfo.transform.Find("image").GetComponent<Image>();

        m_tLoadRoom = transform.Find("caption").GetComponent<Text>();
        m_tLocal = transform.Find("local").Find("Text").GetComponent<Text>();
        m_tCloud = transform.Find("cloud").Find("Text").GetComponent<Text>();
        m_tNeedWeapons = m_roomInfo.transform.Find("need_weapons").GetComponent<Text>();
        m_tNeedUpgrades = m_roomInfo.transform.Find("need_upgrades").GetComponent<Text>();
        m_tLoad = m_roomInfo.transform.Find("load").Find("Text").GetComponent<Text>();
        m_tShare = m_roomInfo.transform.Find("share").Find("Text").GetComponent<Text>();
        m_tShare2 = transform.Find("share_menu").Find("share").Find("Text").GetComponent<Text>();
        m_tBack2 = transform.Find("share_menu").Find("back").Find("Text").GetComponent<Text>();
        m_tDelete = m_roomInfo.transform.Find("delete").Find("Text").GetComponent<Text>();
        m_tBack = transform.Find("back").Find("Text").GetComponent<Text>();

        m_shareRoomMenu = transform.Find("share_menu").gameObject;
        m_shareDescription = transform.Find("share_menu").Find("room_description").Find("text").GetComponent<Text>();

        m_localRooms = transform.Find("local").GetComponent<Button>();
        m_cloudRooms = transform.Find("cloud").GetComponent<Button>();

        m_shareRoomMenu.SetActive(false);

        UpdateText();
    }

    /// <summary>
    /// Saves once, on the frame the count reaches 0: with 5 set, the counts run 5→4→3→2→1→0 and the
    /// save happens in the fifth Update after the load. A new load while counting restarts the
    /// count and replaces the name, so at most one screenshot is pending.
    /// </summary>
    void Update()
    {
        if (m_screenshotIn > 0)
        {
            m_screenshotIn--;
            if (m_screenshotIn == 0)
            {
                GameObject.Find("ScreenshotCamera").GetComponent<ScreenshotCamera>().SaveScreenshot(m_screenshotName);
            }
        }
    }

    public void OnEnable()
    {
        // Init runs on the first enable only; later enables reuse the cached references.
        if (m_inited == false)
        {
            m_inited = true;
            Init();
        }

        // Every enable resets the menu to the local tab and rebuilds its list.
        ShowLocalRooms();

        // Paired with the removal in OnDisable, so each enabled period holds one subscription and
        // the labels follow language changes.
        Localization.Instance.OnChangeLang += UpdateText;
    }

    public void ShowLocalRooms()
    {
        m_mode = M_LOCAL;

        // OnPointerExit clears any hover state the tab buttons kept; the tab now shown is made
        // non-interactable so it cannot be pressed again while shown.
        m_localRooms.OnPointerExit(null);
        m_cloudRooms.OnPointerExit(null);
        m_localRooms.interactable = false;
        m_cloudRooms.interactable = true;

        // Share and delete are offered only for local rooms; ShowWorkshopRooms hides them.
        m_shareRoom.SetActive(true);
        m_deleteRoom.SetActive(true);

        List<string> roomsPaths = GameSave.GetRoomsList();
        // Old buttons go before new ones are made; GameSave gives one path per room, and each
        // button receives its path through RoomSelectButton.Init.
        DestroyAllElements();

        for (int i = 0; i < roomsPaths.Count; i++)
        {
            GameObject roomSelect = Instantiate<GameObject>(m_roomButtonPrefab, m_list.transform);
            // After parenting, z is zeroed and the scale set to 1, so the button sits in the
            // list's plane at its own size whatever the parent's transform.
            roomSelect.transform.localPosition = new Vector3(roomSelect.transform.localPosition.x, roomSelect.transform.localPosition.y, 0);
            roomSelect.transform.localScale = new Vector3(1, 1, 1);
            roomSelect.GetComponent<RoomSelectButton>().Init(roomsPaths[i]);
            m_elements.Add(roomSelect);
        }
    }

    public void ShowWorkshopRooms()
    {
        m_mode = M_CLOUD;

        m_localRooms.OnPointerExit(null);
        m_cloudRooms.OnPointerExit(null);
        m_localRooms.interactable = true;
        m_cloudRooms.interactable = false;

        m_shareRoom.SetActive(false);
        m_deleteRoom.SetActive(false);

        // The first workshop view in the process saves every subscribed item through GameSave;
        // later views, from any instance, only read GetWorkshopRoomsList, so items subscribed
        // afterwards are not copied for the rest of the process.
        if (!CLOUD_SYNCED)
        {
            CLOUD_SYNCED = true;
            foreach (string roomData in SteamWorkshop.singleton.GetSubscribedItems())
            {
                GameSave.SaveSubscribedRoom(roomData);
            }
        }

        List<string> roomsPaths = GameSave.GetWorkshopRoomsList();
        DestroyAllElements();

        for (int i = 0; i < roomsPaths.Count; i++)
        {
            GameObject roomSelect = Instantiate<GameObject>(m_roomButtonPrefab, m_list.transform);
            roomSelect.transform.localPosition = new Vector3(roomSelect.transform.localPosition.x, roomSelect.transform.localPosition.y, 0);
            roomSelect.transform.localScale = new Vector3(1, 1, 1);
            roomSelect.GetComponent<RoomSelectButton>().Init(roomsPaths[i]);
            m_elements.Add(roomSelect);
        }
    }

    public void OnDisable()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    /// <summary>
    /// Destroy removes the objects at the end of the frame, but the list is cleared at once, so
    /// SelectRoom and later rebuilds never touch the old buttons.
    /// </summary>
    private void DestroyAllElements()
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            Destroy(m_elements[i]);
        }
        m_elements.Clear();
    }

    public void SelectRoom(string path, string name)
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].GetComponent<RoomSelectButton>().Reset();
        }

        m_selectedRoomPath = path;
        string add = string.Empty;

        // Workshop rooms use a suffixed preview file: for name "Arena", cloud mode reads
        // persistentDataPath + "/Arena_sub.png" and local mode reads "/Arena.png". Because the
        // file name comes from the display name, rooms sharing a name share a preview.
        if (m_mode == M_CLOUD)
        {
            add = "_" + SUB_ADD;
        }
        
        m_selectedRoomImgPath = Application.persistentDataPath + "/" + name + add + ".png";
        // The last preview's sprite and texture were made here; they go before the next.
        if (m_roomPreview.sprite != null)
        {
            Destroy(m_roomPreview.sprite.texture);
            Destroy(m_roomPreview.sprite);
        }
        // A missing file leaves the preview empty instead of failing.
        if (System.IO.File.Exists(m_selectedRoomImgPath))
        {
            Texture2D tex = null;
            byte[] fileData;
            fileData = System.IO.File.ReadAllBytes(m_selectedRoomImgPath);
            // The 2×2 size is a placeholder; LoadImage resizes the texture to the image, so the
            // rect below covers the whole picture.
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);

            // new Vector2() puts the sprite's pivot at its lower-left corner (0,0).
            Sprite mySprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
            m_roomPreview.sprite = mySprite;
        }
        else
        {
            m_roomPreview.sprite = null;
        }

        // GUI references are found lazily on the first selection, through the Canvas's GUIManager,
        // and kept afterwards.
        if (m_buildingGUI == null)
        {
            m_buildingGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI();
        }

        if (m_upgradesGUI == null)
        {
            m_upgradesGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI();
        }

        int cost = GameSave.GetRoomCost(path);

        SetRoomInfo(name, cost);

        // Weapons the room uses are compared with the weapons the player has opened, and the
        // upgrade check does the same with per-weapon levels; their CanBeLoaded results decide the
        // load button.
        bool[] toCompareWeapons = GameSave.GetUsedWeapons(path);
        bool[] justOpenedWeapons = m_buildingGUI.GetOpenedWeapons();

        m_weaponsCheck.UpdateIcons(justOpenedWeapons, toCompareWeapons);

        List<int> weaponLevels = GameSave.GetUsedUpgrades(path);
        List<int> justOpenedWeaponsLevels = m_upgradesGUI.GetWeaponLevelsAsList();

        m_upgradesCheck.UpdateIconsFromLists(justOpenedWeaponsLevels, weaponLevels);

        UpdateLoadRoomButtonAvaible(cost, m_weaponsCheck.CanBeLoaded(), m_upgradesCheck.CanBeLoaded());
    }

    private void SetRoomInfo(string name, int costDollars)
    {
        m_roomInfo.SetActive(true);

        m_selectedRoomName.text = name;

        // Whole dollars after a dollar sign, e.g. cost 1500 gives "$1500".
        m_selectedRoomCostDollars.text = "$" + costDollars;
    }

    /// <summary>
    /// Closes the info panel after loading. In cloud mode it also arms the screenshot: the name
    /// "Arena" gives the screenshot name "Arena_sub", which Update saves five frames later.
    /// </summary>
    public void LoadSelectedRoom()
    {
        if (m_selectedRoomPath != string.Empty)
        {
            GameSave.LoadRoom(m_selectedRoomPath);
            m_roomInfo.SetActive(false);
            
            if(m_mode == M_CLOUD)
            {
                m_screenshotIn = 5;
                m_screenshotName = m_selectedRoomName.text + "_" + SUB_ADD;
            }
        }
    }

    /// <summary>
    /// ShowLocalRooms runs even with no selection, so the list is rebuilt without the deleted room
    /// and the mode is set back to local.
    /// </summary>
    public void DeleteSelectedRoom()
    {
        if (m_selectedRoomPath != string.Empty)
        {
            GameSave.DeleteRoom(m_selectedRoomPath, m_selectedRoomImgPath);
            m_roomInfo.SetActive(false);
        }

        ShowLocalRooms();
    }

    public void ShowShareRoom()
    {
        m_shareRoomMenu.SetActive(true);
    }

    public void HideShareRoom()
    {
        m_shareRoomMenu.SetActive(false);
    }

    /// <summary>
    /// Sends the typed description with the selected room's name and path, then closes the share
    /// menu, the info panel, the load menu and the pause menu in that order. The input field under
    /// room_description is emptied last, so the next share starts blank.
    /// </summary>
    public void ShareRoom()
    {
        if (m_selectedRoomPath != string.Empty)
        {
            GameSave.ShareRoom(m_selectedRoomName.text, m_selectedRoomPath, m_shareDescription.text);
            m_shareRoomMenu.SetActive(false);
            m_roomInfo.SetActive(false);
            PauseMenu pm = GameObject.Find("Canvas").GetComponent<PauseMenu>();
            pm.HideLoadRoomMenu();
            pm.Hide();
            transform.Find("share_menu").Find("room_description").GetComponent<InputField>().text = string.Empty;
        }
    }

    /// <summary>
    /// The button starts enabled with no cost shown, and in sandbox mode it stays that way whatever
    /// the money and the two checks. Otherwise the money counted is the current room setup's cost
    /// plus the player's dollars.
    /// </summary>
    private void UpdateLoadRoomButtonAvaible(int cost, bool weaponsCheck, bool upgradesCheck)
    {
        m_loadRoomCost.SetActive(false);
        m_loadRoom.GetComponent<Button>().interactable = true;

        if (GameMode.GetInSandbox() == false)
        {
            PlacementGrid pg = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
            int costContainedInSetup = pg.GetCurrentRoomSetupCost();

            int totalMoney = costContainedInSetup + PlayerMoney.GetDollars();
            // Example: a setup worth 300, 200 dollars and a room costing 700 give a difference of
            // −200, so the button is disabled and shows "- $200".
            int difference = totalMoney - cost;

            if (difference >= 0 && upgradesCheck && weaponsCheck)
            {
                m_loadRoom.GetComponent<Button>().interactable = true;
            }

            if (difference < 0)
            {
                m_loadRoom.GetComponent<Button>().interactable = false;
                m_loadRoomCost.SetActive(true);
                m_loadRoomCost.GetComponent<Text>().text = "- $" + Mathf.Abs(difference);
            }

            // Missing weapons or upgrades disable loading even when the money suffices, without
            // showing a cost.
            if(upgradesCheck == false || weaponsCheck == false)
            {
                m_loadRoom.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Sets every label to the current language's text in upper case; it runs from Init and on each
    /// language change while enabled.
    /// </summary>
    private void UpdateText()
    {
        m_tLoadRoom.text = Localization.GetText("load_room", Localization.currentLanguage).ToUpper();
        m_tLocal.text = Localization.GetText("t_local", Localization.currentLanguage).ToUpper();
        m_tCloud.text = Localization.GetText("t_cloud", Localization.currentLanguage).ToUpper();
        m_tNeedWeapons.text = Localization.GetText("t_need_weapons", Localization.currentLanguage).ToUpper();
        m_tNeedUpgrades.text = Localization.GetText("t_need_upgrades", Localization.currentLanguage).ToUpper();
        m_tLoad.text = Localization.GetText("t_load", Localization.currentLanguage).ToUpper();
        m_tShare.text = Localization.GetText("t_share", Localization.currentLanguage).ToUpper();
        m_tShare2.text = Localization.GetText("t_share", Localization.currentLanguage).ToUpper();
        m_tBack2.text = Localization.GetText("t_back", Localization.currentLanguage).ToUpper();
        m_tDelete.text = Localization.GetText("t_delete", Localization.currentLanguage).ToUpper();
        m_tBack.text = Localization.GetText("t_back", Localization.currentLanguage).ToUpper();
    }
}
