/*
 * Moves one placeable weapon on the placement grid between two states, moving and idle. While the
 * weapon is moving, SetCanBePlaced tints the quad child green or red, and a left click in
 * MouseDown places the weapon only when the tint is green. While it is idle, a left click hands it
 * back to the PlacementGrid as the selected object. SetState switches the quad, the radius
 * renderer and the gold backing together, and caches the BoxCollider2D that SetPlacementCollider
 * and SetCollisionCollider swap between a square and the saved real size. The tint also serves as
 * state, since the placement and rune checks compare m_sprite.color against the stored colors.
 */
using UnityEngine;

public class GridElement : MonoBehaviour
{
	/// <summary>
	/// Values for m_state, and the only two that SetState and MouseDown act on.
	/// </summary>
	public const int BUILDING_MOVING = 1;
	public const int BUILDING_IDLE = 2;
	public int sizeX = 40;
	public int sizeY = 20;
	/// <summary>
	/// Placement codes; here they are only stored, returned and copied through SetMyPlacement,
	/// SetMyPlacementMode and CopyData.
	/// </summary>
	public const int PLACEMENT_NONE = 0;
	public const int PLACEMENT_FLOOR = 1;
	public const int PLACEMENT_L_WALL = 2;
	public const int PLACEMENT_R_WALL = 3;
	public const int PLACEMENT_CEILING = 4;
	public const int PLACEMENT_CENTER = 5;
	public const int PLACEMENT_BLOCK_LEFT = 6;
	public const int PLACEMENT_BLOCK_RIGHT = 7;
	public const int PLACEMENT_BLOCK_TOP = 8;
	public const int PLACEMENT_BLOCK_BOTTOM = 9;

	private Color green = new Color(0f, 1f, 0f, 0.5f);
	private Color red = new Color(1f, 0f, 0f, 0.5f);
	/// <summary>
	/// Same RGBA as red, so after AlreadyPlacedBlink the tint fails MouseDown's green check just as
	/// an invalid spot does.
	/// </summary>
	private Color alreadyPlaced = new Color(1f, 0f, 0f, 0.5f);
	/// <summary>
	/// IsHighlightedForRune detects this state by exact color equality, so this value has to stay
	/// distinct from the other tints.
	/// </summary>
	private Color runeHighlight = new Color(1f, 0.92f, 0.16f, 0.5f);	

	private PlacementGrid p_grid;
	private SpriteRenderer m_sprite;
	private BoxCollider2D m_collider;
	private BaseWeapon m_weapon;
	private GameObject m_quad;
	private GameObject m_goldBack = null;
	private BuildingGUI m_buildingGUI;
	/// <summary>
	/// Starts as moving, so a newly spawned element follows the placement rules until Init or
	/// SetState sets it to idle.
	/// </summary>
	private int m_state = BUILDING_MOVING;
	private bool drawQuad = false;
	private int m_weaponType;
	private int m_placementMode;
	private int m_placement;
	private Vector2 m_realSize = new Vector2 ();
	private Vector2 m_realOffset = new Vector2 ();
	protected RuneIcon m_rune = null;

	protected GameObject m_radiusRenderer = null;
	protected GameObject m_selection = null;

	void Awake ()
	{
		// Falls back to a scene lookup by name when the game singleton has no grid assigned.
		p_grid = Game.instance.placementGrid;
		if (p_grid == null) {
			p_grid = GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Needs a child named quad, because .gameObject on a missing child throws.
		m_quad = gameObject.transform.Find ("quad").gameObject;
		m_weapon = gameObject.GetComponent<BaseWeapon> ();
		m_sprite = m_quad.GetComponent<SpriteRenderer> ();
		// The initial green tint makes a new element count as placeable until SetCanBePlaced says
		// otherwise.
		m_sprite.color = green;

		m_buildingGUI = Game.instance.buildingGUI;
		if (m_buildingGUI == null) {
			m_buildingGUI = GameObject.Find ("Canvas").GetComponent<GUIManager> ().GetBuildingGUI ();
		}

		// These children are optional: each is cached only if found, and later uses check for
		// null.
		Transform tr = transform.Find ("radius_renderer");
		if (tr)
			m_radiusRenderer = tr.gameObject;
        tr = transform.Find("selection_renderer");
        if (tr)
            m_selection = tr.gameObject;
        tr = transform.Find("rune_icon");
        if (tr)
            m_rune = tr.GetComponent<RuneIcon>();

        // Runs after m_quad is cached, because the gold backing copies the quad's local position
        // and scale.
        CreateGoldBack();
    }

    public void Init()
    {
        SetState(BUILDING_IDLE);
    }

	/// <summary>
	/// Acts only while the left mouse button is held. When idle, it reselects this object on the
	/// grid so it can be moved again. When moving, it places the weapon only on a green tint and
	/// plays the refusal sound on any other tint. deleteByClick then deletes the grid's current
	/// object either way.
	/// </summary>
	public void MouseDown (bool createNew, bool deleteByClick = false)
	{
        if (m_state == BUILDING_IDLE)
        {
            if (Input.GetKey("mouse 0"))
            {
                p_grid.SelectObject(gameObject, -1, true);
                p_grid.UpdateBaseRotation();
                UISounds.PlayPickWeapon();
            }
        }
        else if (m_state == BUILDING_MOVING)
        {
            if (m_sprite.color == green)
            {
                if (Input.GetKey("mouse 0"))
                {
                    // The grid's current object is cleared before the weapon places itself and any
                    // follow-up objects are created.
                    p_grid.ResetCurrObject();
                    m_weapon.Place();
                    CreateSecondPartOfWeapon(createNew);
                    UISounds.PlayPlaceWeapon();
                }
            }
            else
            {
                UISounds.NoPlaceWeapon();
            }

            if (deleteByClick)
            {
                p_grid.DeleteCurrObject();
            }
        }
    }

	/// <summary>
	/// Picks the follow-up work by weapon type. Teleport, lightning and mini laser each credit
	/// their cost through IncDollars and create a paired piece only when their manager reports one
	/// is needed. Block and disco light disable their build button. Any other type spawns a new
	/// copy under the mouse only when createNew is set.
	/// </summary>
	private void CreateSecondPartOfWeapon (bool createNew)
	{
		if (m_weaponType == (int)WeaponType.TELEPORT) {
			TeleportManager tpManager = GameObject.Find ("Managers").GetComponent<TeleportManager> ();
			if (tpManager.IsTeleportAvailable ()) {
				PlayerMoney.IncDollars (p_grid.GetCost (GetWeaponType ()));
				p_grid.CreateTeleport ();
				GameObject.Find ("Canvas").GetComponent<GUIManager> ().HideWeaponPrice ();
				m_buildingGUI.DisableTeleportButton ();
			}
		} else if (m_weaponType == (int)WeaponType.LIGHTNING) {
			if (LightningManager.needLightning ()) {
				PlayerMoney.IncDollars (p_grid.GetCost (GetWeaponType ()));
                p_grid.CreateLightning();
				GameObject.Find ("Canvas").GetComponent<GUIManager> ().HideWeaponPrice ();
			}
        } else if (m_weaponType == (int)WeaponType.MINI_LASER)
        {
            if (MiniLaserManager.needLaser())
            {
                PlayerMoney.IncDollars(p_grid.GetCost(GetWeaponType()));
                p_grid.CreateMinilaser();
                GameObject.Find("Canvas").GetComponent<GUIManager>().HideWeaponPrice();
            }
        }
        else if (m_weaponType == (int)WeaponType.BLOCK)
        {
            m_buildingGUI.DisableBlockButton();
            GameObject.Find("Canvas").GetComponent<GUIManager>().HideWeaponPrice();
        }
        else if (m_weaponType == (int)WeaponType.DISCO_LIGHT)
        {
            m_buildingGUI.DisableDiscoButton();
            GameObject.Find("Canvas").GetComponent<GUIManager>().HideWeaponPrice();
        }
        else if (createNew) {
			p_grid.CreateObjectInMousePos (m_weaponType);
		}

        // Runs after every branch above, whatever the weapon type.
        if (!createNew)
        {
            m_buildingGUI.ShowCounter(m_weaponType, false);
        }
    }

	public void SetupQuad ()
	{
		// Scale is size/100*5 per axis, so the default 40 by 20 gives a 2 by 1 quad.
		float scaleX = sizeX / 100f * 5f;
		float scaleY = sizeY / 100f * 5f;
		m_quad.transform.localScale = new Vector3 (scaleX, scaleY, 1f);
	}

    private void CreateGoldBack()
    {
        // Builds the backing only without the full version, only for a weapon on the lock list and
        // only while no goldBack child exists, so repeated calls add at most one.
        if(!IAPManager.HasFullVersion())
            if (LockWeaponForMobile.IsWeaponInLockList(gameObject))
                if (transform.Find("goldBack") == null)
                {
                    m_goldBack = Instantiate(p_grid.GetGoldenBackPref()) as GameObject;
                    m_goldBack.transform.SetParent(gameObject.transform);
                    m_goldBack.name = "goldBack";
                    m_goldBack.transform.localPosition = m_quad.transform.localPosition;
                    m_goldBack.transform.localScale = m_quad.transform.localScale;
                    m_goldBack.transform.localEulerAngles = Vector3.zero;
                }
    }

    public void ShowGoldBack(bool _val, bool _ignoreVersion = false)
    {
        if(_ignoreVersion || !IAPManager.HasFullVersion())
            if (LockWeaponForMobile.IsWeaponInLockList(gameObject))
            {
                // Creation can be skipped in CreateGoldBack (full version), so _ignoreVersion
                // callers may reach here with none built, and then there is none to show or hide.
                if (m_goldBack == null)
                    CreateGoldBack();

                if (m_goldBack != null)
                    m_goldBack.SetActive(_val);
            }
    }

    /// <summary>
    /// Saves the real size and offset, then shrinks the longer side to the shorter one, so a 2 by 1
    /// collider becomes 1 by 1. SetCollisionCollider restores the saved values, so the two calls
    /// must alternate; calling this twice in a row saves the square as the real size.
    /// </summary>
    public void SetPlacementCollider ()
	{
		// m_collider is only assigned in SetState, so SetState must have run before this.
		m_realSize = m_collider.size;
		m_realOffset = m_collider.offset;
		Vector2 size = m_collider.size;
		Vector2 offset = m_collider.offset;
		if (m_collider.size.x > m_collider.size.y) {
			size.x = size.y;
		} else {
			size.y = size.x;
		}
		m_collider.size = size;
		m_collider.offset = offset;
	}

	public void SetCollisionCollider ()
	{
		m_collider.size = m_realSize;
		m_collider.offset = m_realOffset;
	}

	/// <summary>
	/// Idle hides the quad and radius and shows the gold backing, and moving does the reverse; any
	/// other value only stores the state.
	/// </summary>
	public void SetState (int newState)
	{
		m_state = newState;
        // Cached here rather than in Start, so the collider methods work once any state has been
        // set.
        if (!m_collider)
		    m_collider = gameObject.GetComponent<BoxCollider2D> ();

        if (newState == BUILDING_IDLE) {
			SetDrawQuad (false);
            SetDrawRadius(false);
            ShowGoldBack(true);
        }
		if (newState == BUILDING_MOVING) {
			SetDrawQuad (true);
            SetDrawRadius(true);
            ShowGoldBack(false);
        }
	}

    public void SetDrawRadius(bool flag)
    {                        
        // Can be called before Start has cached the renderer; a weapon may have none.
        if (!m_radiusRenderer && transform.Find("radius_renderer"))
            m_radiusRenderer = transform.Find("radius_renderer").gameObject;
        
		if (m_radiusRenderer)
			m_radiusRenderer.SetActive (flag);
	}

	public void SetDrawQuad (bool flag)
	{
		// May run before Start has cached the quad, so the quad is looked up here.
		if (m_quad == null) {
			m_quad = gameObject.transform.Find ("quad").gameObject;
		}
		
		drawQuad = flag;
		if (m_quad) {
			if (m_quad.active != flag)
				m_quad.active = flag;
		}
	}

	public void SetCanBePlaced (bool canBePlacedhere)
	{
		// Does nothing until Start has cached the sprite.
		if (m_sprite) {
			if (canBePlacedhere)
				m_sprite.color = green;
			else
				m_sprite.color = red;
		}
	}

	public void AlreadyPlacedBlink ()
	{
		SetDrawQuad (true);
		// Unlike SetCanBePlaced, this needs m_sprite already cached.
		m_sprite.color = alreadyPlaced;
	}

	public void SetWeaponType (int type)
	{
		m_weaponType = type;
	}

	public int GetWeaponType ()
	{
		return m_weaponType;
	}

	public void SetMyPlacementMode (int val)
	{
		m_placementMode = val;
	}

	public int GetMyPlacementMode ()
	{
		return m_placementMode;
	}

	public void SetMyPlacement (int val)
	{
		m_placement = val;
	}

	public int GetMyPlacement ()
	{
		return m_placement;
	}

	public int GetState ()
	{
		return m_state;
	}

	public bool GetDrawQuad ()
	{
		return drawQuad;
	}

	/// <summary>
	/// Copies only the flags and codes, not the colliders, sprite or children. The state is
	/// assigned directly without SetState, so the quad, radius and backing keep their current
	/// visibility.
	/// </summary>
	public void CopyData (GridElement elem)
	{
		drawQuad = elem.GetDrawQuad ();
		m_weaponType = elem.GetWeaponType ();
		m_state = elem.GetState ();
		m_placementMode = elem.GetMyPlacementMode ();
		m_placement = elem.GetMyPlacement ();
	}

	public void ShowSelection ()
	{
		if (m_selection)
			m_selection.SetActive (true);
	}

	public void HideSelection ()
	{
		if (m_selection)
			m_selection.SetActive (false);
	}

	public void HighlightForRune ()
	{
		SetDrawQuad (true);
		m_sprite.color = runeHighlight;
	}
	public bool IsHighlightedForRune ()
   {
        // Exact color equality, so any other tint, including green or red, returns false.
        return m_sprite.color == runeHighlight;
   }
}
