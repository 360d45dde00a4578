/*
 * Keeps a fixed table of weapon ids that are locked without the full version, and places copies of
 * a lock prefab beside the matching weapon buttons in five category groups of the building menu.
 * All state is static, so the static methods work from any code. The prefab reference, however, is
 * copied into its static field only in Start, which also fills the table and, when IAPManager
 * reports no full version, shows the locks. Lock(false) records the unlock, lets PlacementGrid
 * enable full-version weapons and removes the locks; IsWeaponInLockList answers for placed grid
 * elements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LockWeaponForMobile : MonoBehaviour
{
    [SerializeField]
    private GameObject m_lockPref;
    private static GameObject m_staticLockPref = null;
    /// <summary>
    /// Indexed by weapon id, so ids must be below 39. Start sets the entries; the ids it leaves
    /// unassigned (16, 20, 22 and 35 to 38) keep the default false and are never locked.
    /// </summary>
    private static bool[] m_lockWeapon = new bool[39];

    private static GameObject m_explosives = null;
    private static GameObject m_meleeweapons = null;
    private static GameObject m_other = null;
    private static GameObject m_other2 = null;
    private static GameObject m_fireguns = null;

    private static PlacementGrid m_placementGrid = null;

    /// <summary>
    /// Starts true and changes only through Lock, since the setter is private.
    /// </summary>
    private static bool m_isLock = true;

    public static bool isLock
    {
        get
        {
            return m_isLock;
        }

        private set
        {
            m_isLock = value;
        }
    }

    public void Start()
    {
        m_lockWeapon[0] = false;
        m_lockWeapon[1] = false;
        m_lockWeapon[2] = false;
        m_lockWeapon[3] = false;
        m_lockWeapon[4] = false;
        m_lockWeapon[5] = false;
        m_lockWeapon[6] = true;
        m_lockWeapon[7] = true;
        m_lockWeapon[8] = false;
        m_lockWeapon[9] = false;
        m_lockWeapon[10] = false;
        m_lockWeapon[11] = false;
        m_lockWeapon[12] = false;
        m_lockWeapon[13] = true;
        m_lockWeapon[14] = true;
        m_lockWeapon[15] = true;
        m_lockWeapon[17] = true;
        m_lockWeapon[18] = true;
        m_lockWeapon[19] = false;
        m_lockWeapon[21] = true;
        m_lockWeapon[23] = true;
        m_lockWeapon[24] = true;
        m_lockWeapon[25] = true;
        m_lockWeapon[26] = false;
        m_lockWeapon[27] = true;
        m_lockWeapon[28] = true;
        m_lockWeapon[29] = true;
        m_lockWeapon[30] = true;
        m_lockWeapon[31] = true;
        m_lockWeapon[32] = false;
        m_lockWeapon[33] = true;
        m_lockWeapon[34] = true;

        m_explosives = transform.Find("explosives").gameObject;
        m_fireguns = transform.Find("fireguns").gameObject;
        m_meleeweapons = transform.Find("meleeweapons").gameObject;
        m_other = transform.Find("other").gameObject;
        m_other2 = transform.Find("other_2").gameObject;
        m_placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

        // Copies the serialized prefab into the static field that the static methods instantiate
        // from.
        m_staticLockPref = m_lockPref;
        if (!IAPManager.HasFullVersion())
        {
            ShowGoldWeapon(true);
        }
    }

    /// <summary>
    /// The copy becomes a sibling of the weapon button, not a child, placed 62.5 units to its right
    /// at a fixed height of 22.5: a button at local x 100 gets a lock at (162.5, 22.5, 0). The copy
    /// takes the prefab's name, which MoveBackAtTop and DestroyBack compare with "lock".
    /// </summary>
    private static void CreateBack(GameObject _weapon)
    {
        GameObject back = null;
        back = Instantiate<GameObject>(m_staticLockPref);
        back.name = m_staticLockPref.name;
        back.transform.SetParent(_weapon.transform.parent); //On canvas elements
        back.transform.localScale = Vector3.one;
        Vector3 pos = _weapon.transform.localPosition;
        pos.x += 62.5f;
        pos.y = 22.5f;
        pos.z = 0;
        back.GetComponent<RectTransform>().localPosition = pos;
        back.SetActive(true);
    }

    /// <summary>
    /// Children named "lock" are moved to first sibling, so they draw before the weapon buttons and
    /// appear behind them.
    /// </summary>
    private static void MoveBackAtTop(GameObject _parent)
    {
        for (int i = 0; i < _parent.transform.childCount; i++)
        {
            GameObject weapon = _parent.transform.GetChild(i).gameObject;
            if (weapon.name == "lock")
            {
                weapon.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount and the indexes stay valid while
    /// this loop walks the children.
    /// </summary>
    private static void DestroyBack(GameObject _parent)
    {
        for (int i = 0; i < _parent.transform.childCount; i++)
        {
            GameObject weapon = _parent.transform.GetChild(i).gameObject;
            if (weapon.name == "lock")
            {
                Destroy(weapon);
            }
        }
    }

    /// <summary>
    /// On unlock PlacementGrid is told first and the locks are removed after; on lock the locks are
    /// added again.
    /// </summary>
    public static void Lock(bool _val)
    {
        isLock = _val;
        if (!_val) { m_placementGrid.FullVersionWeapon(); }
        LockWeaponForMobile.ShowGoldWeapon(_val);
    }

    /// <summary>
    /// Unlike CreateBack, this puts the lock inside the button. It reuses a child already named
    /// after the prefab or makes one, centres it on its anchor with z 0 and scale 1, and shows or
    /// hides it with _val. Ids not marked in the table are left untouched.
    /// </summary>
    static private void ShowGoldBack(int _id, Button _weapon, bool _val)
    {
        if (m_lockWeapon[_id])
        {
            Transform childBack = _weapon.transform.Find(m_staticLockPref.name);
            GameObject back = null;
            if (childBack == null)
            {
                back = Instantiate<GameObject>(m_staticLockPref, _weapon.transform);
                back.transform.position = Vector3.zero;
                back.name = m_staticLockPref.name;
            }
            else
            {
                back = childBack.gameObject;
            }
            back.transform.localScale = Vector3.one;
            Vector3 pos = back.GetComponent<RectTransform>().localPosition;
            pos.z = 0;
            back.GetComponent<RectTransform>().localPosition = pos;
            back.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            back.SetActive(_val);
        }
    }

    /// <summary>
    /// To show, it first finds the group objects under the Canvas's BuildingGUI if they are still
    /// null, and does nothing when no Canvas exists. In each group, children without a WeaponButton
    /// are skipped, locked ids get a lock from CreateBack, and the locks are then moved to the
    /// front of their group. To hide, it destroys every child named "lock" in the five groups.
    /// </summary>
    static public void ShowGoldWeapon(bool _val)
    {
        if (_val)
        {
            if (m_explosives == null)
            { 
                GameObject findedCanvas = GameObject.Find("Canvas");
                if (findedCanvas == null) { return; }
                BuildingGUI findedBuildingGUI = findedCanvas.GetComponent<GUIManager>().GetBuildingGUI();
                m_explosives = findedBuildingGUI.gameObject.transform.Find("explosives").gameObject;
                m_fireguns = findedBuildingGUI.gameObject.transform.Find("fireguns").gameObject;
                m_meleeweapons = findedBuildingGUI.gameObject.transform.Find("meleeweapons").gameObject;
                m_other = findedBuildingGUI.gameObject.transform.Find("other").gameObject;
                m_other2 = findedBuildingGUI.gameObject.transform.Find("other_2").gameObject;
            }

            GameObject weapon = null;
            
            for (int i = 0; i < m_explosives.transform.childCount; i++)
            {
                weapon = m_explosives.transform.GetChild(i).gameObject;
                if (weapon.GetComponent<WeaponButton>() == null) { continue; } //this not a weapon, don't lock it
                int id = weapon.GetComponent<WeaponButton>().m_weaponId;
                if(m_lockWeapon[id]) { CreateBack(weapon); }
            }
            for (int i = 0; i < m_fireguns.transform.childCount; i++)
            {
                weapon = m_fireguns.transform.GetChild(i).gameObject;
                if (weapon.GetComponent<WeaponButton>() == null) { continue; } //this not a weapon, don't lock it
                int id = weapon.GetComponent<WeaponButton>().m_weaponId;
                if (m_lockWeapon[id]) { CreateBack(weapon); }
            }
            for (int i = 0; i < m_meleeweapons.transform.childCount; i++)
            {
                weapon = m_meleeweapons.transform.GetChild(i).gameObject;
                if (weapon.GetComponent<WeaponButton>() == null) { continue; } //this not a weapon, don't lock it
                int id = weapon.GetComponent<WeaponButton>().m_weaponId;
                if (m_lockWeapon[id]) { CreateBack(weapon); }
            }
            for (int i = 0; i < m_other.transform.childCount; i++)
            {
                weapon = m_other.transform.GetChild(i).gameObject;
                if (weapon.GetComponent<WeaponButton>() == null) { continue; } //this not a weapon, don't lock it
                int id = weapon.GetComponent<WeaponButton>().m_weaponId;
                if (m_lockWeapon[id]) { CreateBack(weapon); }
            }
            for (int i = 0; i < m_other2.transform.childCount; i++)
            {
                weapon = m_other2.transform.GetChild(i).gameObject;
                if (weapon.GetComponent<WeaponButton>() == null) { continue; } //this not a weapon, don't lock it
                int id = weapon.GetComponent<WeaponButton>().m_weaponId;
                if (m_lockWeapon[id]) { CreateBack(weapon); }
            }

            MoveBackAtTop(m_explosives);
            MoveBackAtTop(m_fireguns);
            MoveBackAtTop(m_meleeweapons);
            MoveBackAtTop(m_other);
            MoveBackAtTop(m_other2);
        }
        else
        {
            DestroyBack(m_explosives);
            DestroyBack(m_fireguns);
            DestroyBack(m_meleeweapons);
            DestroyBack(m_other);
            DestroyBack(m_other2);
        }
    }

    /// <summary>
    /// Reads the id from the object's GridElement; an object without one counts as not locked.
    /// </summary>
    public static bool IsWeaponInLockList(GameObject _weapon)
    {
        bool locking = false;
        if (_weapon.GetComponent<GridElement>() != null)
        {
            int id = _weapon.GetComponent<GridElement>().GetWeaponType();
            locking = m_lockWeapon[id];
        }
        return locking;
    }
}
