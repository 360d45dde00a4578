/*
 * Drives the weapon-placement panel. Per weapon id, it keeps whether the weapon is unlocked and
 * whether its button should play a "new" animation, and mirrors both flags onto the buttons in
 * five tab groups. Init finds every child object by name, resets the flags so only id 0 is
 * unlocked, opens the explosives tab and tells the upgrades panel to refresh its locks. OpenWeapon
 * and OpenAllWeapons change the unlocked flags and then call UpdateOpenedWeapons, which walks
 * every tab's buttons, flags newly enabled ones for blinking and sets which buttons can be
 * clicked. Switching tabs first asks the placement grid to sell its selected weapon, then replays
 * the blink animations for the tab just shown.
 */
using UnityEngine;

/// <summary>
/// Weapon-building panel. Init must be called before any other member, except EnableButton and
/// SetCountWeapon, which look up the tabs they use themselves if needed.
/// </summary>
public class BuildingGUI : MonoBehaviour {
    /// <summary>
    /// Panel holding the clear-zone buttons. It is shown and hidden only through
    /// SetClearZonesActive, and UpdateText rewrites its button labels.
    /// </summary>
    private GameObject m_clearZonesPanel;

    private GameObject m_fireguns;
    private Animator m_firegunsAnim;
    private Animator m_startGameAnim, m_clearAnim;
    private GameObject m_explosives, m_meleeweapons, m_other, m_other2;

    /// <summary>
    /// Indexed directly by weapon id, with length BaseWeapon.TYPE_COUNT. Any id read from a
    /// WeaponButton or passed to OpenWeapon, IsWeaponOpened or DontBlinkAsNewAnymore must be below
    /// that, or the access throws IndexOutOfRangeException.
    /// </summary>
    private bool[] m_gunsOpened = new bool[BaseWeapon.TYPE_COUNT];
    /// <summary>
    /// Set only inside UpdateOpenedWeapons, when an unlocked weapon's button is found
    /// non-interactable. Cleared one id at a time by DontBlinkAsNewAnymore and all at once by Init.
    /// </summary>
    private bool[] m_gunsNeedToBlink = new bool[BaseWeapon.TYPE_COUNT];

    private bool m_inited = false;
    private bool m_showForMobile = false;

    private UnityEngine.UI.Button m_bFireguns, m_bExplosives, m_bMeleeweapons, m_bOther, m_bOther2;
    private WeaponInfo m_weaponInfo;
    private UnityEngine.UI.Text m_categoryName;
    private Animator m_categoryInfoAnim;
    private UnityEngine.UI.Button m_teleport, m_block, m_disco;
    private UnityEngine.UI.Text m_countMobileStarts = null;
    /// <summary>
    /// Scene PlacementGrid, looked up once in Init. Tab switching uses it to sell the selected
    /// weapon, and the clear-zones panel uses it to pause and resume selection.
    /// </summary>
    private PlacementGrid p_grid;
    private void Start() {
        m_inited = false;
    }

    /// <summary>
    /// Every lookup uses an exact child name. If a child is missing, Find returns null and the
    /// following .gameObject or GetComponent call throws NullReferenceException. The order matters:
    /// the category animator and tab buttons must be assigned before HideAllWeaponsTabs, and p_grid
    /// before ShowExplosives.
    /// </summary>
    public void Init() {
        m_clearZonesPanel = transform.Find("ClearZonesPanel").gameObject;

        m_explosives = transform.Find("explosives").gameObject;
        m_fireguns = transform.Find("fireguns").gameObject;
        m_firegunsAnim = transform.Find("b_fireguns").GetComponent<Animator>();
        m_startGameAnim = transform.Find("b_StartGame").GetComponent<Animator>();
        m_clearAnim = transform.Find("_ClearZones").GetComponent<Animator>();

        m_meleeweapons = transform.Find("meleeweapons").gameObject;
        m_other = transform.Find("other").gameObject;
        m_other2 = transform.Find("other_2").gameObject;

        m_categoryName = transform.Find("CategoryInfo").Find("name").GetComponent<UnityEngine.UI.Text>();
        m_categoryInfoAnim = transform.Find("CategoryInfo").GetComponent<Animator>();

        m_bFireguns = transform.Find("b_fireguns").GetComponent<UnityEngine.UI.Button>();
        m_bExplosives = transform.Find("b_exposives").GetComponent<UnityEngine.UI.Button>();
        m_bMeleeweapons = transform.Find("b_meleeweapons").GetComponent<UnityEngine.UI.Button>();
        m_bOther = transform.Find("b_other").GetComponent<UnityEngine.UI.Button>();
        m_bOther2 = transform.Find("b_other2").GetComponent<UnityEngine.UI.Button>();

        // Needs only m_clearZonesPanel, so it can run before the remaining lookups. The
        // clear-zones panel starts hidden.
        SetClearZonesActive(false);

        m_block = transform.Find("other").Find("b_block").GetComponent<UnityEngine.UI.Button>();
        m_disco = transform.Find("other_2").Find("b_discoBall").GetComponent<UnityEngine.UI.Button>();
        m_teleport = transform.Find("other").Find("b_teleport").GetComponent<UnityEngine.UI.Button>();

        // Must be assigned before ShowExplosives below, because ShowExplosives calls
        // TrySellSelectedWeapon on it.
        p_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

        m_weaponInfo = GameObject.Find("WeaponInfo").GetComponent<WeaponInfo>();
        
        // ShowExplosives calls HideAllWeaponsTabs itself as well, so explosives ends up as the
        // only visible content group once Init finishes.
        HideAllWeaponsTabs();
        ShowExplosives();

        // This reset runs after ShowExplosives has already done its blink pass, so that pass read
        // the flags as they were before the reset. On a first Init those are the all-false
        // defaults from the field initializers.
        for(int i = 0; i < BaseWeapon.TYPE_COUNT; i++)
        {
            m_gunsOpened[i] = false;
            m_gunsNeedToBlink[i] = false;
        }

        // Only weapon id 0 starts unlocked. The upgrades panel refreshes its locks right away,
        // which is why the following UpdateOpenedWeapons call passes updateUpgrades as false.
        m_gunsOpened[0] = true;
        GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI().UpdateButtonsLocks();

        // addBlink is false, so the starting unlock state marks no button as new. Only the
        // interactable states are set.
        UpdateOpenedWeapons(false, false);

        // Subscribing makes the clear-zone labels redraw on every language change. Calling
        // UpdateText once fills them for the current language.
        Localization.Instance.OnChangeLang += UpdateText;
        UpdateText();
    }

    /// <summary>
    /// Removes the handler added in Init. Removing a handler that was never added leaves a C#
    /// delegate unchanged, so this is harmless if Init never ran.
    /// </summary>
    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    /// <summary>
    /// Every label is found again by path on each call. A renamed child under the clear-zones panel
    /// makes the matching line throw.
    /// </summary>
    private void UpdateText()
    {
        m_clearZonesPanel.transform.Find("Clear_all").Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("all_zones", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_walls").Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("walls_text", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_center").Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("center_text", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_ceiling").Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("roof_text", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_floor").Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("floor_text", Language.NULL); 
    }

    /// <summary>
    /// For every child of the explosives group that has a WeaponButton, turns on the "new" bool of
    /// the animator on its "avaible" child if that weapon is flagged. When onlyCheckCategoryButton
    /// is true, the per-weapon animators are left alone. This method only ever sets the bool to
    /// true.
    /// </summary>
    public void ShowExplosivesBlink(bool onlyCheckCategoryButton = false)
    {
        bool blink = false;
        GameObject newWeaponGo = null;

        for (int i = 0; i < m_explosives.transform.childCount; i++)
        {
            newWeaponGo = m_explosives.transform.GetChild(i).gameObject;

            // Children without a WeaponButton, such as decoration or labels, are skipped. They
            // have no weapon id to index the flag arrays.
            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsNeedToBlink[weaponId])
            {
                if (!onlyCheckCategoryButton)
                    newWeaponGo.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);

                blink = true;
            }
        }
    }
    /// <summary>
    /// Same pass as ShowExplosivesBlink, applied to the children of the fireguns group.
    /// </summary>
    public void ShowFiregunsBlink(bool onlyCheckCategoryButton = false)
    {
        bool blink = false;
        GameObject newWeaponGo = null;

        for (int i = 0; i < m_fireguns.transform.childCount; i++)
        {
            newWeaponGo = m_fireguns.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsNeedToBlink[weaponId])
            {
                if (!onlyCheckCategoryButton)
                    newWeaponGo.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);

                blink = true;
            }
        }
    }
    /// <summary>
    /// Same pass as ShowExplosivesBlink, applied to the children of the melee group.
    /// </summary>
    public void ShowMeleeWeaponsBlink(bool onlyCheckCategoryButton = false)
    {
        bool blink = false;
        GameObject newWeaponGo = null;

        for (int i = 0; i < m_meleeweapons.transform.childCount; i++)
        {
            newWeaponGo = m_meleeweapons.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsNeedToBlink[weaponId])
            {
                if (!onlyCheckCategoryButton)
                    newWeaponGo.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);

                blink = true;
            }
        }
    }
    /// <summary>
    /// Same pass as ShowExplosivesBlink, applied to the children of the "other" group.
    /// </summary>
    public void ShowOtherWeaponsBlink(bool onlyCheckCategoryButton = false)
    {
        bool blink = false;
        GameObject newWeaponGo = null;

        for (int i = 0; i < m_other.transform.childCount; i++)
        {
            newWeaponGo = m_other.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsNeedToBlink[weaponId])
            {
                if (!onlyCheckCategoryButton)
                    newWeaponGo.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);

                blink = true;
            }
        }
    }
    /// <summary>
    /// Same pass as the other four, over the other_2 group. Unlike them, it also writes the
    /// combined result onto the other_2 category button.
    /// </summary>
    public void ShowOther2WeaponsBlink(bool onlyCheckCategoryButton = false)
    {
        bool blink = false;
        GameObject newWeaponGo = null;

        for (int i = 0; i < m_other2.transform.childCount; i++)
        {
            newWeaponGo = m_other2.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsNeedToBlink[weaponId])
            {
                if (!onlyCheckCategoryButton)
                    newWeaponGo.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);

                blink = true;
            }
        }
        // blink is true if at least one flagged WeaponButton child exists, even when
        // onlyCheckCategoryButton skipped the per-weapon animators. If none is flagged, this sets
        // the category button's "new" bool back to false.
        m_bOther2.transform.Find("avaible").GetComponent<Animator>().SetBool("new", blink);
    }
    /// <summary>
    /// Marks every id as unlocked, then refreshes buttons and the upgrades panel with addBlink
    /// false, so nothing is flagged as new.
    /// </summary>
    public void OpenAllWeapons()
    {
        for (int i = 0; i < BaseWeapon.TYPE_COUNT; i++)
        {
            m_gunsOpened[i] = true;
        }

        UpdateOpenedWeapons(true, false);
    }
    /// <summary>
    /// Runs one pass per tab group. For each WeaponButton child it may set the blink flag, then
    /// sets interactable from the unlocked flag. The other and other_2 passes first check scene
    /// state that can force a button off. With updateUpgrades true, the upgrades panel's locks are
    /// refreshed at the end.
    /// </summary>
    public void UpdateOpenedWeapons(bool updateUpgrades = true, bool addBlink = true)
    {
        GameObject newWeaponGo = null;

        for (int i = 0; i < m_explosives.transform.childCount; i++)
        {
            newWeaponGo = m_explosives.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            // interactable is read before the assignment below changes it, which is what detects a
            // locked-to-unlocked change. Example: weapon 5 gets unlocked while its button is off,
            // so it is flagged. On the next call the button is already on, so it is not flagged
            // again.
            if (m_gunsOpened[weaponId] && !newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable && addBlink)
            {
                m_gunsNeedToBlink[weaponId] = true;
            }

            // While WeaponsCounter reports the weapon as ended, its button keeps whatever
            // interactable state it already has. Unlocking alone does not turn it back on.
            if (!WeaponsCounter.IsWeaponEnded(weaponId))
            {
                newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = m_gunsOpened[weaponId];
            }
        }

        for (int i = 0; i < m_fireguns.transform.childCount; i++)
        {
            newWeaponGo = m_fireguns.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsOpened[weaponId] && !newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable && addBlink)
            {
                m_gunsNeedToBlink[weaponId] = true;
            }

            if (!WeaponsCounter.IsWeaponEnded(weaponId))
            {
                newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = m_gunsOpened[weaponId];
            }
        }

        for (int i = 0; i < m_meleeweapons.transform.childCount; i++)
        {
            newWeaponGo = m_meleeweapons.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsOpened[weaponId] && !newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable && addBlink)
            {
                m_gunsNeedToBlink[weaponId] = true;
            }

            if (!WeaponsCounter.IsWeaponEnded(weaponId))
            {
                newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = m_gunsOpened[weaponId];
            }
        }

        for (int i = 0; i < m_other.transform.childCount; i++)
        {
            newWeaponGo = m_other.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;

            // A false value suppresses the blink flag and turns the button off, whatever the
            // unlock flag or WeaponsCounter say.
            bool enabled = true;

            // Id 11 maps to the "block" key in GetWeaponNameById. Its button is disabled while the
            // placement grid reports an existing block.
            if (weaponId == 11)
            {
                // Looks up the grid by name on every call instead of using p_grid. The result is
                // the same scene object that Init stored.
                GameObject block = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().GetBlock();
                if (block != null)
                    enabled = false;
            }

            // Id 23 (disco) is checked in both this pass and the other_2 pass. Its button is
            // disabled in whichever group holds it while the grid reports a disco object.
            if (weaponId == 23)
            {
                GameObject disco = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().GetDisco();
                if (disco != null)
                    enabled = false;
            }

            // Id 8 (teleport) is enabled only while TeleportManager reports that no teleport
            // exists.
            if (weaponId == 8)
                enabled = !(GameObject.Find("Managers").GetComponent<TeleportManager>().IsTeleportExist());
            

            if (m_gunsOpened[weaponId] && !newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable && addBlink && enabled)
            {
                m_gunsNeedToBlink[weaponId] = true;
            }

            if (enabled)
            {
                if (!WeaponsCounter.IsWeaponEnded(weaponId))
                {
                    newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = m_gunsOpened[weaponId];
                }
            }
            else
            {
                // Forced off regardless of WeaponsCounter. Unlike the enabled branch, this can
                // also turn off a button whose weapon has ended.
                newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
        }

        for (int i = 0; i < m_other2.transform.childCount; i++)
        {
            newWeaponGo = m_other2.transform.GetChild(i).gameObject;

            if (newWeaponGo.GetComponent<WeaponButton>() == null)
                continue;

            int weaponId = newWeaponGo.GetComponent<WeaponButton>().m_weaponId;

            bool enabled = true;

            // The other_2 group checks only the disco condition. It has no block or teleport
            // checks.
            if (weaponId == 23)
            {
                GameObject disco = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().GetDisco();
                if (disco != null)
                    enabled = false;
            }

            if (m_gunsOpened[weaponId] && !newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable && addBlink && enabled)
            {
                m_gunsNeedToBlink[weaponId] = true;
            }

            if (enabled)
            {
                if (!WeaponsCounter.IsWeaponEnded(weaponId))
                {
                    newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = m_gunsOpened[weaponId];
                }
            }
            else
            {
                newWeaponGo.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
        }

        // Passed false from Init, which refreshes the upgrades panel's locks itself, and true from
        // OpenWeapon and OpenAllWeapons.
        if (updateUpgrades)
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI().UpdateButtonsLocks();
        }
    }
    private void SetClearZonesActive(bool flag)
    {
        m_clearZonesPanel.SetActive(flag);
    }

    /// <summary>
    /// While the clear-zones panel is open, the grid ignores selection. HideClearZones reverses
    /// both steps, so the two calls should stay paired.
    /// </summary>
    public void ShowClearZones()
    {
        SetClearZonesActive(true);
        p_grid.IgnoreSelection();
    }

    public void HideClearZones()
    {
        SetClearZonesActive(false);
        p_grid.StopIgnoreSelection();
    }
    /// <summary>
    /// Direct toggles of single buttons. The next UpdateOpenedWeapons overwrites them from grid and
    /// teleport state. m_block and m_teleport are found under "other", and m_disco under "other_2".
    /// </summary>
    public void DisableBlockButton()
    {
        m_block.interactable = false;
    }

    public void EnableBlockButton()
    {
        m_block.interactable = true;
    }
    public void DisableDiscoButton()
    {
        m_disco.interactable = false;
    }

    public void EnableDiscoButton()
    {
        m_disco.interactable = true;
    }
    public void DisableTeleportButton()
    {
        m_teleport.interactable = false;
    }

    public void EnableTeleportButton()
    {
        m_teleport.interactable = true;
    }

    /// <summary>
    /// Fires the category-info "need_show" trigger and re-enables four of the category buttons;
    /// m_bOther2 is not touched here. It clears their hover state with OnPointerExit and
    /// deactivates all five content groups. Which category buttons are active is left to the Show
    /// methods.
    /// </summary>
    public void HideAllWeaponsTabs()
    {
        m_categoryInfoAnim.SetTrigger("need_show");

        m_bMeleeweapons.interactable = true;
        m_bExplosives.interactable = true;
        m_bFireguns.interactable = true;
        m_bOther.interactable = true;

        m_bMeleeweapons.OnPointerExit(null);

        m_bExplosives.OnPointerExit(null);

        m_bFireguns.OnPointerExit(null);

        m_bOther.OnPointerExit(null);


        m_fireguns.SetActive(false);
        m_meleeweapons.SetActive(false);
        m_explosives.SetActive(false);
        m_other.SetActive(false);
        m_other2.SetActive(false);
    }

    /// <summary>
    /// Each Show method sells the grid's selected weapon, hides all tabs, hides its own category
    /// button and activates the next one. The order runs explosives, fireguns, melee, other,
    /// other_2 and back to explosives, so one button at a time cycles through the tabs.
    /// </summary>
    public void ShowFireguns()
    {
        p_grid.TrySellSelectedWeapon();
        HideAllWeaponsTabs();

        // isOpened is set to true just before the test, so the else branch is the one that runs.
        bool isOpened = false;
        isOpened = true;

        if (!isOpened)
        {
            m_bFireguns.interactable = false;
        }
        else
        {
            m_bFireguns.gameObject.SetActive(false);
            m_bMeleeweapons.gameObject.SetActive(true);
        }

        // Content is activated after HideAllWeaponsTabs has turned every group off, so only this
        // group is left visible.
        m_fireguns.SetActive(true);

        m_categoryName.text = Localization.GetText("fireguns", Language.NULL);
        UISounds.PlayGuiCategory();
        // Runs after the group is active, so the "new" bools land on animators that are now shown.
        ShowFiregunsBlink();
    }

    public void ShowMelee()
    {
        p_grid.TrySellSelectedWeapon();
        HideAllWeaponsTabs();

        bool isOpened = false;

        isOpened = true;

        if (!isOpened)
        {
            m_bMeleeweapons.interactable = false;
        }
        else
        {
            m_bMeleeweapons.gameObject.SetActive(false);
            m_bOther.gameObject.SetActive(true);
        }

        m_meleeweapons.SetActive(true);

        // The label text comes from the localization key for this tab and is set again on every
        // switch. A language change while a tab is open does not update it.
        m_categoryName.text = Localization.GetText("melee", Language.NULL);
        UISounds.PlayGuiCategory();
        ShowMeleeWeaponsBlink();
    }

    public void ShowExplosives()
    {
        p_grid.TrySellSelectedWeapon();
        HideAllWeaponsTabs();

        bool isOpened = false;
        isOpened = true;

        if (!isOpened)
        {
            m_bExplosives.interactable = false;
        }
        else
        {
            m_bExplosives.gameObject.SetActive(false);
            m_bFireguns.gameObject.SetActive(true);
        }

        m_explosives.SetActive(true);

        // The explosives tab label uses the key "explotions", exactly as written.
        m_categoryName.text = Localization.GetText("explotions", Language.NULL);
        UISounds.PlayGuiCategory();
        ShowExplosivesBlink();
    }

    public void ShowOther()
    {
        p_grid.TrySellSelectedWeapon();
        HideAllWeaponsTabs();

        bool isOpened = false;

        isOpened = true;

        if (!isOpened)
        {
            m_bOther.interactable = false;
        }
        else
        {
            m_bOther.gameObject.SetActive(false);
            m_bOther2.gameObject.SetActive(true);

        }

        m_other.SetActive(true);

        // Both "other" tabs use the same "miscellaneous" label, so switching between them leaves
        // the title unchanged.
        m_categoryName.text = Localization.GetText("miscellaneous", Language.NULL);
        UISounds.PlayGuiCategory();
        ShowOtherWeaponsBlink();
    }

    public void ShowOther2()
    {
        p_grid.TrySellSelectedWeapon();
        HideAllWeaponsTabs();

        bool isOpened = false;

        isOpened = true;

        if (!isOpened)
        {
            m_bOther.interactable = false;
        }
        else
        {
            // Here the content group is activated inside the else branch, unlike the other Show
            // methods. After this, the explosives category button is the next one in the cycle.
            m_bOther2.gameObject.SetActive(false);
            m_bExplosives.gameObject.SetActive(true);
            m_other2.SetActive(true);

        }

        m_categoryName.text = Localization.GetText("miscellaneous", Language.NULL);

        UISounds.PlayGuiCategory();
        ShowOther2WeaponsBlink();
        
    }

    /// <summary>
    /// Unlocks one id, which must be below BaseWeapon.TYPE_COUNT. Outside sandbox mode it also
    /// records the unlock through GameSave.OpenStoryWeapon. It then refreshes all buttons and
    /// upgrade locks, and newWeaponBlink decides whether the newly enabled button gets flagged as
    /// new.
    /// </summary>
    public void OpenWeapon(int id, bool newWeaponBlink = true)
    {
        m_gunsOpened[id] = true;

        if(!GameMode.GetInSandbox())
            GameSave.OpenStoryWeapon(id);
        
        UpdateOpenedWeapons(true, newWeaponBlink);
    }
    /// <summary>
    /// Maps a weapon id to its localized name by key. Ids with no case, such as 16, 20, 22 or
    /// anything above 34, return string.Empty rather than throwing.
    /// </summary>
    public string GetWeaponNameById(int id)
    {
        string s = string.Empty;
        switch (id)
        {
            case 0:
                s = Localization.GetText("mine", Language.NULL);
                break;
            case 1:
                s = Localization.GetText("spring", Language.NULL);
                break;
            case 2:
                s = Localization.GetText("spring_l", Language.NULL);
                break;
            case 3:
                s = Localization.GetText("spring_r", Language.NULL);
                break;
            case 4:
                s = Localization.GetText("crossbow", Language.NULL);
                break;
            case 5:
                s = Localization.GetText("minigun", Language.NULL);
                break;
            case 6:
                s = Localization.GetText("gun", Language.NULL);
                break;
            case 7:
                s = Localization.GetText("gravity_gun", Language.NULL);
                break;
            case 8:
                s = Localization.GetText("teleport", Language.NULL);
                break;
            case 9:
                s = Localization.GetText("axe", Language.NULL);
                break;
            case 10:
                s = Localization.GetText("saw", Language.NULL);
                break;
            case 11:
                s = Localization.GetText("block", Language.NULL);
                break;
            case 12:
                s = Localization.GetText("hook", Language.NULL);
                break;
            case 13:
                s = Localization.GetText("lightning", Language.NULL);
                break;
            case 14:
                s = Localization.GetText("firegun", Language.NULL);
                break;
            case 15:
                s = Localization.GetText("rocket", Language.NULL);
                break;
            case 17:
                s = Localization.GetText("stake", Language.NULL);
                break;
            case 18:
                s = Localization.GetText("barrel", Language.NULL);
                break;
            case 19:
                s = Localization.GetText("shotgun", Language.NULL);
                break;
            case 21:
                s = Localization.GetText("water", Language.NULL);
                break;
            case 23:
                s = Localization.GetText("disco", Language.NULL);
                break;
            case 24:
                s = Localization.GetText("sawgun", Language.NULL);
                break;
            case 25:
                s = Localization.GetText("deathray", Language.NULL);
                break;
            case 26:
                s = Localization.GetText("spike", Language.NULL);
                break;
            case 27:
                s = Localization.GetText("blackhole", Language.NULL);
                break;
            case 28:
                s = Localization.GetText("laser", Language.NULL);
                break;
            case 29:
                s = Localization.GetText("zero_gravity", Language.NULL);
                break;
            case 30:
                s = Localization.GetText("granatomet", Language.NULL);
                break;
            case 31:
                s = Localization.GetText("acid", Language.NULL);
                break;
            case 32:
                s = Localization.GetText("monstro", Language.NULL);
                break;
            case 33:
                s = Localization.GetText("icegun", Language.NULL);
                break;
            case 34:
                s = Localization.GetText("mini_laser", Language.NULL);
                break;
        }
        return s;
    }

    /// <summary>
    /// Hiding the clear button also closes the clear-zones panel through HideClearZones. That
    /// restores grid selection if the panel was open.
    /// </summary>
    public void HideStartGame()
    {
        m_startGameAnim.SetBool("hiden", true);
        HideClearButton();
    }
    /// <summary>
    /// Shows the clear button again but does not reopen the clear-zones panel.
    /// </summary>
    public void ShowStartGame()
    {
        m_startGameAnim.SetBool("hiden", false);
        ShowClearButton();
    }

    public void HideClearButton()
    {
        HideClearZones();
        m_clearAnim.SetBool("hiden", true);
    }
    public void ShowClearButton()
    {
        m_clearAnim.SetBool("hiden", false);
    }

    /// <summary>
    /// Fires the "no_money" trigger on the Animator attached to the WeaponInfo object.
    /// </summary>
    public void NoMoneyBlink()
    {
        m_weaponInfo.GetComponent<Animator>().SetTrigger("no_money");
    }

    /// <summary>
    /// Reads the unlock flag directly. The id must be below BaseWeapon.TYPE_COUNT.
    /// </summary>
    public bool IsWeaponOpened(int id)
    {
        return m_gunsOpened[id];
    }

    /// <summary>
    /// Clears one flag, then runs all five blink passes in check-only mode. Of those, only the
    /// other_2 pass writes anything, updating its category button. The per-weapon "new" animators
    /// are not reset here.
    /// </summary>
    public void DontBlinkAsNewAnymore(int id)
    {
        m_gunsNeedToBlink[id] = false;
        ShowExplosivesBlink(true);
        ShowFiregunsBlink(true);
        ShowMeleeWeaponsBlink(true);
        ShowOtherWeaponsBlink(true);
        ShowOther2WeaponsBlink(true);
    }
    /// <summary>
    /// Finds the melee and "other" groups itself if Init has not run, so it can be called early.
    /// Only ids 12 and 32 are handled; other ids do nothing.
    /// </summary>
    public void EnableButton(int _type, bool _val)
    {
        if(m_meleeweapons == null)
        {
            m_meleeweapons = transform.Find("meleeweapons").gameObject;
        }
        if(m_other == null)
        {
            m_other = transform.Find("other").gameObject;
        }
        switch(_type)
        {
            case 12: //hook
                 m_meleeweapons.transform.Find("b_hook").gameObject.GetComponent<UnityEngine.UI.Button>().interactable = _val;
                break;
            case 32: //monstro
                 m_other.transform.Find("b_monstro").gameObject.GetComponent<UnityEngine.UI.Button>().interactable = _val;
                break;
        }
    }
    /// <summary>
    /// Negative counts are ignored and leave the current text. Like EnableButton, it finds its
    /// groups itself. For the teleport the count is halved with integer division, so 5 shows as "2"
    /// and 1 shows as "0".
    /// </summary>
    public void SetCountWeapon(int _type, int _count)
    {
        if(_count < 0)
        {
            return;
        }
        if(m_meleeweapons == null)
        {
            m_meleeweapons = transform.Find("meleeweapons").gameObject;
        }
        if(m_other == null)
        {
            m_other = transform.Find("other").gameObject;
        }
        // Also needed here because the disco-ball button lives in the other_2 group.
        if(m_other2 == null)
        {
            m_other2 = transform.Find("other_2").gameObject;
        }
        switch(_type)
        {
            case 12: //hook
                m_meleeweapons.transform.Find("b_hook").Find("count").Find("text").GetComponent<UnityEngine.UI.Text>().text = _count.ToString();
                break;
            case 11: //block
                m_other.transform.Find("b_block").Find("count").Find("text").GetComponent<UnityEngine.UI.Text>().text = _count.ToString();
                break;
            case 8: //teleport
                m_other.transform.Find("b_teleport").Find("count").Find("text").GetComponent<UnityEngine.UI.Text>().text = (_count/2).ToString();
                break;
            case 23: //disco ball
                m_other2.transform.Find("b_discoBall").Find("count").Find("text").GetComponent<UnityEngine.UI.Text>().text = _count.ToString();
                break;   
            case 32: //monstro
                m_other.transform.Find("b_monstro").Find("count").Find("text").GetComponent<UnityEngine.UI.Text>().text = _count.ToString();
                break;   
        }
    }

    /// <summary>
    /// Has no lazy lookups, so it needs Init to have run. For an unhandled id the animator stays
    /// null and the method returns without doing anything.
    /// </summary>
    public void ShowCounter(int _type, bool _val)
    {
        Animator _animator = null;
        switch (_type)
        {
            case 12: //hook
                _animator = m_meleeweapons.transform.Find("b_hook").Find("count").GetComponent<Animator>();
                break;
            case 11: //block
                _animator = m_other.transform.Find("b_block").Find("count").GetComponent<Animator>();
                break;
            case 8: //teleport
                _animator = m_other.transform.Find("b_teleport").Find("count").GetComponent<Animator>();
                break;
            case 23: //disco ball
                _animator = m_other2.transform.Find("b_discoBall").Find("count").GetComponent<Animator>();
                break;
            case 32: //monstro
                _animator = m_other.transform.Find("b_monstro").Find("count").GetComponent<Animator>();
                break;
        }
        if (_animator == null)
        {
            return;
        }
        // The bool is written only when it differs from the current value. Repeated calls with the
        // same value leave the animator untouched.
        if (_animator.GetBool("showing") != _val)
        {
            _animator.SetBool("showing", _val);
        }
    }

    /// <summary>
    /// Returns the live array, not a copy. A caller writing to it changes this panel's unlock
    /// flags, and the buttons only follow on the next UpdateOpenedWeapons.
    /// </summary>
    public bool[] GetOpenedWeapons()
    {
        return m_gunsOpened;
    }
}
