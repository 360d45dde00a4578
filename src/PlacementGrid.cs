/*
 * Drives the building phase: players buy weapons, drag them onto allowed wall, floor, roof, centre
 * and block zones, and sell them again. CreateObject charges money, creates or takes the object,
 * and makes it the dragged current object. Each non-play frame, Update runs that object through
 * cursor clamping, grid snapping, zone snapping (CheckPlacements), border clamping and overlap
 * tests (CheckCollisons), then marks it placeable or not; a click hands it to
 * GridElement.MouseDown. DeleteObject refunds, unlinks and destroys. m_objects holds every placed
 * object, and the per-zone lists, used for bulk clearing and saving, hold subsets of it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlacementGrid : MonoBehaviour
{
	/// <summary>
	/// Screen-pixel unit for an element's sizeY in the border and rotation-button offsets (sizeY *
	/// CELL_SIZE), scaled by the game scale.
	/// </summary>
	public const int CELL_SIZE = 5;
	public const float NEW_OBJECT_POZ_Z = 0f;

    /// <summary>
    /// Unscaled screen-pixel margins above and below the drag area; Update adds them to the
    /// camera's half-delta to get Y_CHEK_POS_1 and Y_CHEK_POS_2.
    /// </summary>
    const float GRID_OFFSET_TOP = 135.0f;
	const float GRID_OFFSET_BOTTOM = 85.0f;

    /// <summary>
    /// Copied from Screen in Initialise and again on every non-play Update, so a resized window
    /// updates the clamping bounds.
    /// </summary>
    float SCREEN_WIDTH;
    float SCREEN_HEIGHT;

    [ SerializeField ]
    private GameObject  m_goldWeaponBackPref;
    public GameObject mine_pefab;
	public GameObject mine_pefabMobile;
	public GameObject spring_pefab;
	public GameObject spring_l_pefab;
	public GameObject spring_r_pefab;
	public GameObject crossbow_pefab;
	public GameObject minigan_pefab;
	public GameObject gun_pefab;
	public GameObject axe_pefab;
	public GameObject saw_pefab;
	public GameObject block_pefab;
	public GameObject hook_pefab;
	public GameObject lightning_pefab;
	public GameObject firegun_prefab;
	public GameObject gravitygun_pefab;
	public GameObject teleport_pefab;
	public GameObject rocket_pefab;
	public GameObject stake_pefab;
	public GameObject barrel_pefab;
    public GameObject shotgun_prefub;
    public GameObject thumbtack_prefub;
    public GameObject waterPool_prefub;
    public GameObject fist_prefub;
    public GameObject disco_prefub;
    public GameObject sawgun_prefub;
    public GameObject deathRay_prefub;
    public GameObject spicke_prefub;
    public GameObject blackhole_prefub;
    public GameObject laserweapon_prefub;
    public GameObject zerogravity_prefab;
    public GameObject granatomet_prefab;
    public GameObject acid_prefab;
    public GameObject monstro_prefab;
    public GameObject icegun_prefab;
    public GameObject minilaser_prefab;
    /// <summary>
    /// Hover state from SelectObjectUnderMouse, used only when nothing is being dragged. The
    /// right-click sell and the rotation-direction button act on this pair.
    /// </summary>
    GameObject m_objectUnderMouse = null;
	GridElement m_elementUnderMouse = null;
	GameObject m_rotationDirrectionB;
    GameObject m_rune1OnWeapon;
	GameObject m_currObject = null;
	Vector3 m_baseRotation;
	GridElement m_currElement = null;
	/// <summary>
	/// Set by CheckPlacements when the object snaps to a wall or block panel.
	/// UpdateCurrObjectWorldPos then drops the horizontal half-width from its hotspot, so the
	/// snapped edge lines up with the zone instead of the object's centre.
	/// </summary>
	bool m_currElementInFixedZone = false;
    BuildingGUI m_buildingGUI;
	Camera m_camera = null;
	ClearScreen m_clearScreen = null;
	RectTransform m_canvasRect = null;
    /// <summary>
    /// Checked only in Update: while it is true, hovering neither offers right-click selling nor
    /// shows the rotation button.
    /// </summary>
    bool m_inPlaceRune = false;
    int m_placeRuneId;
    GUIManager m_guiManager;
	/// <summary>
	/// Lets dragging the current object past the top or bottom edge sell it. It is cleared on each
	/// new selection and on every deletion, and set again only once the cursor is back inside the
	/// vertical band, so an object picked up outside the band is not sold at once.
	/// </summary>
	bool m_canDeleteCurrObjNow = false;
	float m_gameScale = 1.0f;
	/// <summary>
	/// Bitmask of the zone flags below (WALLS, CENTER, FLOOR, ...). CreateObject fills it per
	/// weapon type; the check methods reload it from the current element before use.
	/// </summary>
	int m_placementMode = 0;
	Vector3 m_screenPos;
	Vector3 m_prevScreenPos;
	/// <summary>
	/// True only while Left Shift is held and the dragged object belongs to the centre zone; it
	/// turns on fast repeat placement and axis locking.
	/// </summary>
	bool m_shiftDown = false;
	float m_addOffsetX;
	float m_addOffsetY;
	Vector3 m_worldPos;
	/// <summary>
	/// Screen-space drag bounds, recomputed on every dragging frame. CheckPlacements snaps to them
	/// for walls, floor and roof, and CheckBorders measures its margins from them.
	/// </summary>
	public static float X_CHECK_POS_1;
	float X_CHECK_POS_2;
	public static float Y_CHEK_POS_1;
	float Y_CHEK_POS_2;
	float m_offsetX = 0;
	float m_offsetY = 0;
    bool m_ignoreSelection = false;

    bool m_needZonesVisible = false;

    /// <summary>
    /// Master list of all placed objects, including the one being dragged. The per-zone lists below
    /// hold subsets of it, and an object on a block panel sits in both the block and centre lists.
    /// </summary>
    List<GameObject> m_objects = new List<GameObject>();
	List<GameObject> m_objectsFloor = new List<GameObject>();
	List<GameObject> m_objectsLWall = new List<GameObject>();
	List<GameObject> m_objectsRWall = new List<GameObject>();
	List<GameObject> m_objectsRoof = new List<GameObject>();
	List<GameObject> m_objectsCenter = new List<GameObject>();
	List<GameObject> m_objectsBlock = new List<GameObject>();

    List<Monstro> _monstroList = new List<Monstro>();

    /// <summary>
    /// Minimum m_clickDelay between accepted clicks. The fast value is 0, so with Shift held every
    /// frame with the button down can place another centre object.
    /// </summary>
    const float CLICK_DELAY_NORMAL = 0.1f;
	const float CLICK_DELAY_FAST = 0.0f;

    int m_countTeleport = 0;
	/// <summary>
	/// One of the AXIS_LOCK_* values. It is chosen from the first movement after Shift goes down
	/// and kept until Shift is released.
	/// </summary>
	int m_inAxisLockMode = 0;
	const int AXIS_LOCK_NONE = 0;
	const int AXIS_LOCK_X = 1;
	const int AXIS_LOCK_Y = 2;

	/// <summary>
	/// Single-bit zone flags ORed together into a placement mask. For example WALLS | FLOOR | ROOF
	/// = 13 allows both walls, the floor and the roof.
	/// </summary>
	public const int NONE = 0;
	public const int WALLS = 1;
	public const int CENTER = 2;
	public const int FLOOR = 4;
	public const int ROOF = 8;
	public const int BLOCK_LEFT = 16;
	public const int BLOCK_RIGHT = 32;
	public const int BLOCK_TOP = 64;
	public const int BLOCK_BOTTOM = 128;

    /// <summary>
    /// Weapon type ids, used as indexes into m_weaponsBaseCost and passed to WeaponsCounter and the
    /// building GUI. TOTAL_WEAPONS sets the array length and the loop bound in Initialise.
    /// </summary>
    public const int UNKNOWN_WEAPON = -1;
    public const int MINE = 0;
    public const int SPRING = 1;
    public const int SPRING_L = 2;
    public const int SPRING_R = 3;
    public const int CROSSBOW = 4;
    public const int MINIGUN = 5;
    public const int GUN = 6;
    public const int GRAVITY = 7;
    public const int TELEPORT = 8;
    public const int AXE = 9;
    public const int SAW = 10;
    public const int BLOCK = 11;
    public const int HOOK = 12;
    public const int LIGHTNING = 13;
    public const int FIREGUN = 14;
    public const int ROCKET = 15;
	public const int PERIODIC_FIRE = 16;
	public const int STAKE = 17;
    public const int BARREL = 18;
    public const int SHOTGUN = 19;
    public const int THUMBTACK = 20;
    public const int WATER_POOL = 21;
    public const int FIST = 22;
    public const int DISCO = 23;
    public const int SAWGUN = 24;
    public const int DEATHRAY = 25;
    public const int SPICKE = 26;
    public const int BLACKHOLE = 27;
    public const int LASER = 28;
    public const int ZERO_GRAVITY = 29;
    public const int GRANATOMET = 30;
    public const int ACID = 31;
    public const int MONSTRO = 32;
    public const int ICEGUN = 33;
    public const int MINI_LASER = 34;
    public const int PERIODIC_SHOCK = 35;
    public const int WALLS_WEAPONS = 36;
    public const int PERIODIC_ACID = 37;
    public const int PERIODIC_ICE = 38;
    public const int TOTAL_WEAPONS = 39;
    
    /// <summary>
    /// Base prices charged by CreateObject and refunded by DeleteObjectFromLists. Both spring
    /// variants share SPRING_COST.
    /// </summary>
    public const int MINE_COST = 75;
    const int SPRING_COST = 100;
    const int CROSSBOW_COST = 150;
    const int MINIGUN_COST = 240;
    const int GUN_COST = 375;
    const int GRAVITY_COST = 110;
    const int TELEPORT_COST = 150;
    const int AXE_COST = 900;
    const int SAW_COST = 150;
    const int BLOCK_COST = 50;
    const int HOOK_COST = 125;
    const int LIGHTNING_COST = 230;
    const int FIREGUN_COST = 260;
    const int ROCKET_COST = 450;
    const int STAKE_COST = 280;
    const int BARREL_COST = 560;
    const int SHOTGUN_COST = 195;
    const int WATER_POOL_COST = 375;
    const int DISCO_COST = 250;
    const int SAWGUN_COST = 160;
    const int DEATHRAY_COST = 750;
    const int SPICKE_COST = 130;
    const int BLACKHOLE_COST = 1350;
    const int LASER_COST = 200;
    const int ZERO_GRAVITY_COST = 200;
    const int GRANATOMET_COST = 440;
    const int ACID_COST = 150;
    const int MONSTRO_COST = 125;
    const int ICEGUN_COST = 250;
    const int MINI_LASER_COST = 190;

    /// <summary>
    /// Price table indexed by weapon type. Indexes that Initialise never assigns, such as
    /// THUMBTACK, FIST or the PERIODIC_* ids, keep the array default of 0, so GetCost returns 0 for
    /// them.
    /// </summary>
    int[] m_weaponsBaseCost = new int[TOTAL_WEAPONS];

    /// <summary>
    /// Passed to GridElement.MouseDown. It is true right after CreateObject makes an object and
    /// false after an existing object is picked up by TestClickAnyObject.
    /// </summary>
    bool m_needCreateNewObject = false;
	/// <summary>
	/// Chooses the click rule in Update: an object picked up from the grid is dropped only on a
	/// fresh button press, while a newly bought object is dropped whenever the button is held and
	/// the click delay has passed.
	/// </summary>
	bool m_movingExistingObject = false;
	/// <summary>
	/// Grows by Time.fixedDeltaTime on each non-play Update and is reset to 0 by each accepted
	/// click.
	/// </summary>
	float m_clickDelay = 0.0f;
	float m_maxClickDelay = CLICK_DELAY_NORMAL;
	float m_scaleWas = 1f;
	GameObject m_leftWall;
	GameObject m_rightWall;
	GameObject m_center1;
	GameObject m_center2;
	GameObject m_center3;
	GameObject m_center_red;
	GameObject m_center_red2;
	GameObject m_center_red3;
	GameObject m_center_red4;
	GameObject m_center_red5;
	GameObject m_floor;
	GameObject m_roof;
	GameObject m_block;
	GameObject m_blockLeft;
	GameObject m_blockRight;
	GameObject m_blockTop;
	GameObject m_blockBottom;
	GameObject m_disco;

	Vector3 m_lastMousePos = new Vector3();
	bool leftMouseDown = false;
	bool rightMouseDown = false;
	bool m_needCheckVerticalBorder = false;
	bool m_needCheckHorizontalBorder = false;
	/// <summary>
	/// True for the frame in which CheckPlacements snapped the current object onto a block panel.
	/// CheckCollisons then skips objects already on the block, and DeleteObject clears it when a
	/// block is removed.
	/// </summary>
	bool m_addedToBock = false;
	TeleportManager m_tManager;

    /// <summary>
    /// Set during DoCLearAll and DoCLearAllSilent so each DeleteObject skips resetting the quad on
    /// every remaining object.
    /// </summary>
    bool _processCleanAll = false;

    /// <summary>
    /// Must run before Update or any zone method, since they use the zone objects, camera, GUI and
    /// TeleportManager found here by fixed names. A missing child throws on .gameObject.
    /// </summary>
    public void Initialise()
	{
		m_camera = Camera.main;
		m_clearScreen = GameObject.Find("ClearScreen").GetComponent<ClearScreen>();
		GameObject canvas = GameObject.Find("Canvas");
		m_canvasRect = canvas.transform as RectTransform;
        SCREEN_WIDTH = Screen.width;
		SCREEN_HEIGHT = Screen.height;

        m_buildingGUI = Game.instance.buildingGUI;
		Transform buildingUi = m_buildingGUI.transform;
		Transform placementGrid = this.transform;
		m_leftWall = placementGrid.Find("left_wall_placement").gameObject;
		m_rightWall = placementGrid.Find("right_wall_placement").gameObject;
		m_center1 = placementGrid.Find("center_placement_1").gameObject;
		m_center2 = placementGrid.Find("center_placement_2").gameObject;
		m_center3 = placementGrid.Find("center_placement_3").gameObject;
		m_center_red = placementGrid.Find("center_placement_red").gameObject;
		m_center_red2 = placementGrid.Find("center_placement_red_2").gameObject;
		m_center_red3 = placementGrid.Find("center_placement_red_3").gameObject;
		m_center_red4 = placementGrid.Find("center_placement_red_4").gameObject;
		m_center_red5 = placementGrid.Find("center_placement_red_5").gameObject;
		m_floor = placementGrid.Find("floor_placement").gameObject;
		m_roof = placementGrid.Find("roof_placement").gameObject;
		m_rotationDirrectionB = buildingUi.Find("b_rotationDirrection").gameObject;
        m_guiManager = Game.instance.guiManager;
		m_tManager = GameObject.Find("Managers").GetComponent<TeleportManager>();

        // set baseCostAllWeapons
        m_weaponsBaseCost[MINE] = MINE_COST;
        // Both spring variants cost the same because they share SPRING_COST.
        m_weaponsBaseCost[SPRING] = SPRING_COST;
        m_weaponsBaseCost[SPRING_L] = SPRING_COST;
        m_weaponsBaseCost[SPRING_R] = SPRING_COST;
        m_weaponsBaseCost[CROSSBOW] = CROSSBOW_COST;
        m_weaponsBaseCost[MINIGUN] = MINIGUN_COST;
        m_weaponsBaseCost[GUN] = GUN_COST;
        m_weaponsBaseCost[GRAVITY] = GRAVITY_COST;
        m_weaponsBaseCost[TELEPORT] = TELEPORT_COST;
        m_weaponsBaseCost[AXE] = AXE_COST;
        m_weaponsBaseCost[SAW] = SAW_COST;
        m_weaponsBaseCost[BLOCK] = BLOCK_COST;
        m_weaponsBaseCost[HOOK] = HOOK_COST;
        m_weaponsBaseCost[LIGHTNING] = LIGHTNING_COST;
        m_weaponsBaseCost[FIREGUN] = FIREGUN_COST;
        m_weaponsBaseCost[ROCKET] = ROCKET_COST;
        m_weaponsBaseCost[STAKE] = STAKE_COST;
        m_weaponsBaseCost[BARREL] = BARREL_COST;
        m_weaponsBaseCost[SHOTGUN] = SHOTGUN_COST;
        m_weaponsBaseCost[WATER_POOL] = WATER_POOL_COST;
        m_weaponsBaseCost[DISCO] = DISCO_COST;
        m_weaponsBaseCost[SAWGUN] = SAWGUN_COST;
        m_weaponsBaseCost[DEATHRAY] = DEATHRAY_COST;
        m_weaponsBaseCost[SPICKE] = SPICKE_COST;
        m_weaponsBaseCost[BLACKHOLE] = BLACKHOLE_COST;
        m_weaponsBaseCost[LASER] = LASER_COST;
        m_weaponsBaseCost[ZERO_GRAVITY] = ZERO_GRAVITY_COST;
        m_weaponsBaseCost[GRANATOMET] = GRANATOMET_COST;
        m_weaponsBaseCost[ACID] = ACID_COST;
        m_weaponsBaseCost[MONSTRO] = MONSTRO_COST;
        m_weaponsBaseCost[ICEGUN] = ICEGUN_COST;
        m_weaponsBaseCost[MINI_LASER] = MINI_LASER_COST;
        //-------

        m_offsetX = 0;
		Y_CHEK_POS_1 = 0;

		// forceSet is needed because SetZonesVisible otherwise does nothing while
		// GameSave.IN_LOAD_GAME is true.
		SetZonesVisible(false, true);

        // Starts every weapon button's counter at WeaponsCounter's maximum for that type.
        // CreateObject and DeleteObject later replace it with the remaining count.
        for (int wId = 0; wId < TOTAL_WEAPONS; wId++)
        {
            m_buildingGUI.SetCountWeapon(wId, WeaponsCounter.GetWeaponMaxCount(wId));
        }
        // Keeps the grid across scene loads. CreateObject does the same for each placed object, so
        // m_objects stays valid after a reload.
        DontDestroyOnLoad(this);
    }

	private void Update()
	{
		// Runs in every game state, including play mode. A block turns evil as soon as any object
		// attached to it reports state 2.
		if (m_block)
		{
			for (int i = 0; i < m_objectsBlock.Count; i++)
			{
				BaseWeapon w = m_objectsBlock[i].GetComponent<BaseWeapon>();
				if (w && w.GetState() == 2)
				{
					m_block.GetComponent<Block>().SetEvil();
				}
			}
		}

        // All building input handling below is skipped in play mode.
        if (Game.state == Game.PLAY_MODE)
		{
			return;
		}
        SCREEN_WIDTH = Screen.width;
		SCREEN_HEIGHT = Screen.height;
        m_gameScale = MainCamera.GAME_SCALE_X;
		// Counts delay per frame, so the interval needed depends on frame rate as well as on
		// CLICK_DELAY_*.
		m_clickDelay += Time.fixedDeltaTime;
		leftMouseDown = Input.GetMouseButtonDown(0);
		rightMouseDown = Input.GetMouseButtonDown(1);

		// Hover selection is rescanned only when the cursor has moved more than one pixel since
		// the last scan, and never while selection is ignored.
		float moved = Vector3.Distance(Input.mousePosition, m_lastMousePos);
		if (moved > 1 && !m_ignoreSelection)
		{
			SelectObjectUnderMouse();
			m_lastMousePos = Input.mousePosition;
		}

		// Idle branch: nothing is being dragged, so a left click may pick up a placed object, and
		// hovering may offer selling or the rotation button.
		if (m_currObject == null)
		{
			if (leftMouseDown && m_clickDelay > m_maxClickDelay)
			{
                m_clickDelay = 0f;
			    TestClickAnyObject(Input.mousePosition.x, Input.mousePosition.y);
				m_clickDelay = 0f;
			}

			// The hover branch needs both the object and its GridElement. The early return after
			// selling skips the rotation-button update for that frame.
			if (m_elementUnderMouse != null && m_objectUnderMouse != null && !m_inPlaceRune)
			{
				if (rightMouseDown && m_clickDelay > m_maxClickDelay)
				{
					m_clickDelay = 0f;
					DeleteObject(m_elementUnderMouse.gameObject);
					m_elementUnderMouse = null;
					return;
				}

                // While the cursor is over the rotation button itself, m_canHideRotationB is
                // false, so the button stays visible even if hover moves off the weapon.
                if (m_canHideRotationB)
                {
                    m_rotationDirrectionB.SetActive(false);
                }
                int weaponType = m_elementUnderMouse.GetWeaponType();
                // Only axes, saws and barrels get the rotation-direction button, matching the
                // three cases in ChangeCurrentObjectRotation.
                if (weaponType == AXE || weaponType == SAW || weaponType == BARREL)
				{
                        m_rotationDirrectionB.SetActive(true);

                        Vector3 buttonPos = Camera.main.WorldToViewportPoint(m_objectUnderMouse.transform.position);
                        // Converts the viewport point to canvas-local pixels around the screen
                        // centre. Example: viewport x 0.75 on a 1000-pixel-wide screen at scale 1
                        // gives (0.25 * 1000) = 250. The y is then moved below the weapon by sizeY
                        // * CELL_SIZE.
                        buttonPos.x = (-0.5f + buttonPos.x) * SCREEN_WIDTH / m_gameScale;
                        buttonPos.y = (-0.5f + buttonPos.y) * SCREEN_HEIGHT / m_gameScale;
                        buttonPos.y -= (m_elementUnderMouse.sizeY * CELL_SIZE);
                        m_rotationDirrectionB.transform.localPosition = new Vector3(buttonPos.x, buttonPos.y + MainCamera.mobileOffsetY * 100f, m_rotationDirrectionB.transform.localPosition.z);
                    
				}
			}
		}
		else if (m_currObject != null)
		{
            // Dragging branch: hover selection and the rotation button are cleared so they do not
            // compete with the object in hand.
            ResetSelection();
            m_rotationDirrectionB.SetActive(false);

            m_prevScreenPos = m_screenPos;
            m_screenPos = Input.mousePosition;
            m_shiftDown = Input.GetKey(KeyCode.LeftShift);

            // Shift acceleration and axis locking apply only to objects whose placement is the
            // centre zone. Wall, floor and roof objects are already fixed on one axis by snapping.
            int myPlacement = m_currElement.GetMyPlacement();
			if (myPlacement != GridElement.PLACEMENT_CENTER)
			{
				m_shiftDown = false;
			}

			if (m_shiftDown)
			{
				m_maxClickDelay = CLICK_DELAY_FAST;
			}
			else
			{
				m_maxClickDelay = CLICK_DELAY_NORMAL;
			}


			// The lock is chosen once, from the first non-zero move with Shift down. Example:
			// delta (10, 3) is mostly horizontal, so AXIS_LOCK_Y keeps y fixed and the object
			// slides along x.
			if (m_inAxisLockMode == AXIS_LOCK_NONE)
			{
				if (m_shiftDown)
				{
					Vector3 vDelta = m_screenPos - m_prevScreenPos;
					if (vDelta.sqrMagnitude > 0)
					{
						if (Mathf.Abs(vDelta.x) > Mathf.Abs(vDelta.y))
						{
							m_inAxisLockMode = AXIS_LOCK_Y;
						}
						else
						{
							m_inAxisLockMode = AXIS_LOCK_X;
						}
					}
				}
			}


			// Releasing Shift always drops the lock, so the next Shift press picks an axis again.
			if (m_shiftDown == false)
			{
				m_inAxisLockMode = AXIS_LOCK_NONE;
			}

			if (m_inAxisLockMode == AXIS_LOCK_X)
			{
				m_screenPos.x = m_prevScreenPos.x;
			}

			if (m_inAxisLockMode == AXIS_LOCK_Y)
			{
				m_screenPos.y = m_prevScreenPos.y;
			}

			m_offsetX = 0;
			m_offsetY = 0;

			// Clamps the cursor horizontally to the camera's half-delta margin, scaled. These
			// values are also the snap targets for the left and right walls in CheckPlacements.
			X_CHECK_POS_1 = MainCamera.HALF_DELTA_X * m_gameScale;
			X_CHECK_POS_2 = SCREEN_WIDTH - MainCamera.HALF_DELTA_X * m_gameScale;
			if (m_screenPos.x < X_CHECK_POS_1)
			{
				m_screenPos.x = X_CHECK_POS_1;
			}
			if (m_screenPos.x > X_CHECK_POS_2)
			{
				m_screenPos.x = X_CHECK_POS_2;
			}

			// mobileOffsetY * 100 moves both the lower and upper limits down by the same scaled
			// amount. These limits are the floor and roof snap heights.
			Y_CHEK_POS_1 = (MainCamera.HALF_DELTA_Y + GRID_OFFSET_BOTTOM - MainCamera.mobileOffsetY * 100f) * m_gameScale;
			Y_CHEK_POS_2 = SCREEN_HEIGHT - (MainCamera.HALF_DELTA_Y + GRID_OFFSET_TOP + MainCamera.mobileOffsetY * 100f) * m_gameScale;

			// 40 scaled pixels beyond either vertical limit make a sell zone. Above the top, the
			// frame also ends when selling is not yet allowed, so the object is left where it was;
			// below the bottom it keeps moving.
			float deltaDelete = 40 * m_gameScale;
			if (m_screenPos.y < Y_CHEK_POS_1 - deltaDelete)
			{
				if (m_canDeleteCurrObjNow)
				{
					DeleteObject(m_currObject);
					return;
				}
			}
			else if (m_screenPos.y > Y_CHEK_POS_2 + deltaDelete)
			{
				if (m_canDeleteCurrObjNow)
				{
					DeleteObject(m_currObject);
					return;
				}
				return;
			}
			else
			{
				// Reached only inside the vertical band, which is what arms the drag-out sell for
				// objects picked up outside it.
				m_canDeleteCurrObjNow = true;
			}

			// Anchor offset for the price label: half the element size in world units (size / 20
			// is size * 0.05 / 2), with y negative because the element extends downward from its
			// origin.
			Vector3 priceOriginalPos = new Vector3(m_currElement.sizeX / 20.0f, -m_currElement.sizeY / 20.0f);

			// Resets any mirror from the previous frame; CheckPlacements sets x scale to -1 again
			// for the right wall or the block's left panel.
			m_currObject.transform.localScale = new Vector3(1, m_currObject.transform.localScale.y, m_currObject.transform.localScale.z);
			m_addOffsetX = 0;
			m_addOffsetY = 0;
			m_currElementInFixedZone = false;
			// First pass moves the object under the raw cursor so its collider bounds are current
			// for the zone tests. CheckPlacements and CheckBorders then change m_screenPos, and
			// the second pass applies the snapped position.
			UpdateCurrObjectWorldPos(false);
            
            // Called before the zone test; SetCollisionCollider is called below before the overlap
            // test, so the two checks use the element's two collider setups in that order.
            m_currElement.SetPlacementCollider();

            // Must run before CheckBorders, because it sets the border flags and fixed-zone state
            // that CheckBorders and the second position pass read.
            bool canBePlacedPlacements = CheckPlacements(m_currObject, true);

            //check borders
            CheckBorders();

			//update pos
			UpdateCurrObjectWorldPos(true);

            // Updated after the final position pass so the price follows the snapped position,
            // mirror and rotation.
            m_guiManager.UpdateWeaponPricePos(m_currObject.transform.position, priceOriginalPos, m_currObject.transform.localScale.x, m_currObject.transform.eulerAngles.z);

            //check collisons
            m_currElement.SetCollisionCollider();
            bool canBePlacedCollisions = CheckCollisons(m_currObject);
			bool canBePlacedWithBlockCollisions = true;

            // When a block is dragged, each object attached to it must also avoid overlaps
            // (ignoring the block itself) and stay in a centre zone; one failure marks the whole
            // group as unplaceable.
            if (m_currElement.GetWeaponType() == BLOCK)
			{
				for (int i = 0; i < m_objectsBlock.Count; i++)
				{
					m_objectsBlock[i].GetComponent<GridElement>().SetDrawQuad(true);
                    bool canBePlaced = CheckCollisons(m_objectsBlock[i], false, m_currObject);
                    if(canBePlaced == false)
                        canBePlacedWithBlockCollisions = false;

                    canBePlaced = CheckPlacements(m_objectsBlock[i], false);
                    if (canBePlaced == false)
                        canBePlacedWithBlockCollisions = false;
                }
			}

            // Folded into the collision result, so a block with a badly positioned passenger
            // cannot be placed.
            if (canBePlacedWithBlockCollisions == false)
            {
                canBePlacedCollisions = false;
            }

            // Placement needs both a valid zone and no overlap. The same verdict is copied to
            // every attached object so the whole group shows one state.
            m_currElement.SetCanBePlaced(canBePlacedCollisions && canBePlacedPlacements);

            if (m_currElement.GetWeaponType() == BLOCK)
			{
				for (int i = 0; i < m_objectsBlock.Count; i++)
				{
					m_objectsBlock[i].GetComponent<GridElement>().SetDrawQuad(true);
                    m_objectsBlock[i].GetComponent<GridElement>().SetCanBePlaced(canBePlacedCollisions && canBePlacedPlacements);
                }
			}

			//test click
			bool processWeapon = false;

            // An object picked up from the grid is dropped only on a new press, so the click that
            // picked it up is not reused. A newly bought object accepts a held button once the
            // delay has passed, which allows repeated Shift placement.
            if (m_movingExistingObject == true)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    processWeapon = true;
                }
            }
            else
            {
                if (Input.GetMouseButton(0) && m_clickDelay > m_maxClickDelay)
                {
                    m_clickDelay = 0f;
                    processWeapon = true;
                }
            }

            if (processWeapon == true)
            {
                TestClickCurrObject(Input.mousePosition.x, Input.mousePosition.y);
            }

            // Right click goes to the element with deleteByClick set, letting MouseDown handle
            // selling the held object.
            if (Input.GetMouseButtonDown(1) && m_clickDelay > m_maxClickDelay)
            {
                m_clickDelay = 0f;
                TestClickCurrObject(Input.mousePosition.x, Input.mousePosition.y, true);
            }

            
        }
    }

    /// <summary>
    /// Cleared by MouseOverChangeRotateDirrection while the cursor is over the rotation button and
    /// set again on mouse-out. It keeps the button from hiding and blocks picking objects up
    /// meanwhile.
    /// </summary>
    bool m_canHideRotationB = true;
    /// <summary>
    /// Clears hover state only; it does not touch the dragged object.
    /// </summary>
    public void ResetSelection()
    {
        if (m_canHideRotationB)
        {
            m_rotationDirrectionB.SetActive(false);
        }
        if (m_elementUnderMouse)
        {
            m_elementUnderMouse.HideSelection();
        }

        m_objectUnderMouse = null;
        m_elementUnderMouse = null;
    }

    /// <summary>
    /// DeleteObject removes the element from m_objects, shifting the next one into slot i, so the
    /// i-- makes the loop look at slot i again.
    /// </summary>
    public void DeleteObjectsOfType(int type)
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            GridElement e = m_objects[i].GetComponent<GridElement>();
            if(e.GetWeaponType() == type)
            {
                i--;
                DeleteObject(e.gameObject);
            }
        }
    }

    /// <summary>
    /// Picks the first object in m_objects whose BoxCollider2D bounds contain the cursor. The
    /// cursor's z is set to the object's z so the 3D bounds test depends on x and y only.
    /// </summary>
    void SelectObjectUnderMouse()
	{
		ResetSelection();
		
        for(int i = 0; i < m_objects.Count; i++)
		{
			GameObject weaponToCheck = m_objects[i];
			BoxCollider2D boxCollider = weaponToCheck.GetComponent<BoxCollider2D>();
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePosition.z = weaponToCheck.transform.position.z;
			
			bool checkCollide = boxCollider.bounds.Contains(mousePosition);
			if(checkCollide == true)
			{
                m_objectUnderMouse = weaponToCheck;
                m_elementUnderMouse = weaponToCheck.GetComponent<GridElement>();
                m_elementUnderMouse.ShowSelection();

                break;

			}
        }
		
	}


	/// <summary>
	/// Picks up the first placed object under the cursor, unless selection is ignored or the cursor
	/// is over the rotation button. After this, Update treats the drag as an existing object.
	/// </summary>
	void TestClickAnyObject(float x, float y)
	{
        if (m_ignoreSelection) { return; }
        if (!m_canHideRotationB) { return; }

        for (int i =0; i < m_objects.Count; i++)
		{
			GameObject placedWeapon = m_objects[i];

			BoxCollider2D boxColliderWeapon = placedWeapon.GetComponent<BoxCollider2D>();

			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePos.z = placedWeapon.transform.position.z; 

			bool checkCollide = boxColliderWeapon.bounds.Contains(mousePos);

			if(checkCollide == true)
			{
				GridElement e = placedWeapon.GetComponent<GridElement>();
				e.MouseDown(m_needCreateNewObject, false);
				m_guiManager.HideWeaponPrice();

				m_needCreateNewObject = false;
				m_movingExistingObject = true;

				break;
			}
		}
	}

	/// <summary>
	/// Forwards the click only when the cursor is inside the held object's collider. The x and y
	/// parameters are not read; the live mouse position is used.
	/// </summary>
	void TestClickCurrObject(float x, float y, bool deleteByClick = false)
	{
		BoxCollider2D boxCollider = m_currObject.GetComponent<BoxCollider2D>();
		Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePosition.z = m_currObject.transform.position.z;

        bool checkCollide = boxCollider.bounds.Contains(mousePosition);
	    if (checkCollide == true)
	    {
            GridElement e = m_currObject.GetComponent<GridElement>();
            e.MouseDown(m_needCreateNewObject, deleteByClick);
        }
	}

	/// <summary>
	/// Positions the dragged object so the cursor sits at its centre (or on its left edge in fixed
	/// zones), then snaps to a 0.05 world-unit grid. The z coordinate is never changed.
	/// </summary>
	void UpdateCurrObjectWorldPos(bool forceFixed)
	{
		// Half the element size in local units. Example: sizeX 40 gives 40 * 0.05 / 2 = 1.0, so
		// the cursor is one local unit right of the origin.
		Vector3 hotspot = new Vector3(m_currElement.sizeX * 0.05f/2.0f, -m_currElement.sizeY * 0.05f/2.0f, 0);
		if (m_currElementInFixedZone)
		{
			hotspot.x = 0;
		}

		// TransformVector applies rotation and scale, so a mirrored or rotated object still
		// centres correctly.
		Vector3 scaleOffset = m_currObject.transform.TransformVector(hotspot);
		scaleOffset.z = 0;

		m_screenPos = new Vector3(m_screenPos.x, m_screenPos.y, m_screenPos.z);

		m_worldPos = Camera.main.ScreenToWorldPoint(m_screenPos);
		m_worldPos -= scaleOffset;

		// Rounds to multiples of 1/20. Example: 1.234 * 20 = 24.68, which rounds to 25, giving
		// 1.25.
		m_worldPos.x = (Mathf.Round(m_worldPos.x * 20f)) / 20f;
		m_worldPos.y = (Mathf.Round(m_worldPos.y * 20f)) / 20f; 
		m_worldPos.z = m_currObject.transform.position.z;

		m_currObject.transform.position = m_worldPos;


		{
			// The element's outline, drawn in the editor's scene view only.
			Vector3 p1 = m_currElement.transform.TransformPoint(new Vector3(0, 0, 0));
			Vector3 p2 = m_currElement.transform.TransformPoint(new Vector3(m_currElement.sizeX * 0.05f, 0, 0));
			Vector3 p3 = m_currElement.transform.TransformPoint(new Vector3(0, -m_currElement.sizeY * 0.05f, 0));
			Vector3 p4 = m_currElement.transform.TransformPoint(new Vector3(m_currElement.sizeX * 0.05f, -m_currElement.sizeY * 0.05f, 0));

			Debug.DrawLine(p1, p2);
			Debug.DrawLine(p2, p4);
			Debug.DrawLine(p4, p3);
			Debug.DrawLine(p3, p1);
		}
	}

	/// <summary>
	/// Drops the held object where it is. It dereferences m_currObject, so it must only be called
	/// while an object is held.
	/// </summary>
	public void ResetCurrObject()
	{
        m_movingExistingObject = false;

		if (m_currElement)
		{
			m_currElement.SetState(GridElement.BUILDING_IDLE);
			// Objects on a block panel keep the block as parent so they move with it; all other
			// objects are unparented.
			if (m_currElement.GetMyPlacement() != GridElement.PLACEMENT_BLOCK_LEFT && m_currElement.GetMyPlacement() != GridElement.PLACEMENT_BLOCK_RIGHT
			 		&& m_currElement.GetMyPlacement() != GridElement.PLACEMENT_BLOCK_TOP && m_currElement.GetMyPlacement() != GridElement.PLACEMENT_BLOCK_BOTTOM)
			{
				m_currObject.transform.parent = null;
			}
			if (m_currElement.GetMyPlacement() == GridElement.PLACEMENT_BLOCK_LEFT || m_currElement.GetMyPlacement() == GridElement.PLACEMENT_BLOCK_RIGHT
			 		|| m_currElement.GetMyPlacement() == GridElement.PLACEMENT_BLOCK_TOP || m_currElement.GetMyPlacement() == GridElement.PLACEMENT_BLOCK_BOTTOM)
			 {
				 Achievement33.Progress();
			 }
			// Removes the drag highlight that Update turned on for objects attached to a moving
			// block.
			if (m_currElement.GetWeaponType() == BLOCK)
			{
				for (int i = 0; i < m_objectsBlock.Count; i++)
				{
					m_objectsBlock[i].GetComponent<GridElement>().SetDrawQuad(false);
				}
			}
		}
		m_currObject.GetComponent<BaseWeapon>().SetWeaponInMouse(false);
		// Must come before m_currObject is cleared, since it undoes the layer changes recorded
		// when this object was selected.
		RestoreObjectSortingLayers(m_currObject);
		m_currObject.GetComponent<BaseWeapon>().ResetProgressorLayer();
		m_currObject = null;
		m_currElement = null;
		SetZonesVisible(false);
	}

	public void DeleteCurrObject()
	{
		DeleteObject(m_currObject);
	}

    public void test()
    {
    }

	public void CreateMine()
	{
		// (-13, 3) is the spawn point used by every Create* helper; Update moves the object under
		// the cursor on the next dragging frame.
		CreateObject(MINE, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateRocket()
	{
		CreateObject(ROCKET, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateSpring()
	{
		CreateObject(SPRING, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateLSpring()
	{
		CreateObject(SPRING_L, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateRSpring()
	{
		CreateObject(SPRING_R, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateCrossbow()
	{
		CreateObject(CROSSBOW, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateMinigun()
	{
		CreateObject(MINIGUN, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateGun()
	{
		CreateObject(GUN, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateAxe()
	{
		CreateObject(AXE, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateSaw()
	{
		CreateObjectInMousePos(SAW);
	}

	public void CreateTeleport()
	{
		CreateObject(TELEPORT, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateGravity()
	{
		CreateObject(GRAVITY, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateBlock()
	{
		CreateObject(BLOCK, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateLightning()
	{
		CreateObject(LIGHTNING, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateHOOK()
	{
		CreateObject(HOOK, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

	public void CreateFiregun()
	{
		CreateObjectInMousePos(FIREGUN);
	}

    public void CreateSpicke()
    {
        CreateObject(SPICKE, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateBlackhole()
    {
        CreateObject(BLACKHOLE, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateBarrel()
    {
        CreateObject(BARREL, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateDeathRay()
    {
        CreateObject(DEATHRAY, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateIce()
    {
        CreateObject(GRAVITY, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateAcid()
    {
        CreateObject(ACID, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateSawgun()
    {
        CreateObject(SAWGUN, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateStake()
	{
		CreateObject(STAKE, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

   public void CreateThumbtack()
    {
        CreateObject(THUMBTACK, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateLaser()
    {
        CreateObject(LASER, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateZeroG()
    {
        CreateObject(ZERO_GRAVITY, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateGranatomet()
    {
        CreateObject(GRANATOMET, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateFist()
    {
        CreateObject(FIST, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateWhaterBlock()
    {
        CreateObject(WATER_POOL, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateShotgun()
    {
        CreateObject(SHOTGUN, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateMonstro()
    {
        CreateObject(MONSTRO, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateIcegun()
    {
        CreateObject(ICEGUN, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateDiscoBall()
    {
        CreateObject(DISCO, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    public void CreateMinilaser()
    {
        CreateObject(MINI_LASER, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
    }

    /// <summary>
    /// No bounds check: type must be between 0 and TOTAL_WEAPONS - 1, and unassigned types return
    /// 0.
    /// </summary>
    public int GetCost(int type)
    {
        return m_weaponsBaseCost[type];
    }

	/// <summary>
	/// The name notwithstanding, this uses the same fixed spawn point as the other Create* helpers.
	/// </summary>
	public void CreateObjectInMousePos(int type)
	{
		CreateObject(type, new Quaternion(), new Vector3(-13, 3, NEW_OBJECT_POZ_Z));
	}

    /// <summary>
    /// Default orientation for a newly created object. CheckPlacements applies it again whenever
    /// the object snaps to a centre zone, and types not listed get zero rotation.
    /// </summary>
    public void UpdateBaseRotation()
    {
        m_baseRotation = new Vector3();
        switch (m_currElement.GetWeaponType())
        {
            case MINE:
                m_baseRotation = new Vector3(0f, 0f, -90f);
                break;

            case BLOCK:
                m_baseRotation = new Vector3(0f, 0f, 0f);
                break;
            case HOOK:
                m_baseRotation = new Vector3(0f, 0f, 0f);
                break;

            case DISCO:
                m_baseRotation = new Vector3(0f, 0f, -90f);
                break;

            case SPRING:
            case SPRING_L:
            case SPRING_R:
                m_baseRotation = new Vector3(0f, 0f, 90f);
                break;


        }

        m_currObject.transform.eulerAngles = m_baseRotation;
    }

    /// <summary>
    /// Shared creation path for purchases and save loading. Money is charged only when takeMoney is
    /// true and not in sandbox; any held object is sold first; the new object joins m_objects and
    /// usually becomes the dragged object. While loading, forcePlacementType, forceScale and
    /// forceRotationSpeed restore the saved state.
    /// </summary>
    public void CreateObject(int type, Quaternion rotation, Vector3 pos, bool selectObject = true, bool takeMoney = true, int forcePlacementType = 0,
                             Vector3 forceScale = new Vector3(), float forceRotationSpeed = 1.0f)
	{
		if (m_tManager == null)
		{
			m_tManager = GameObject.Find("Managers").GetComponent<TeleportManager>();
		}

		// Example: MINE costs 75, so creation needs PlayerMoney.CanBuy(75) unless money is not
		// being taken.
		int cost = GetCost(type);
		bool haveMoney = PlayerMoney.CanBuy(cost);
		bool createObject = false;
        // A type whose count has run out counts as unaffordable, but with takeMoney false (load or
        // sandbox) it is still created.
        if (WeaponsCounter.IsWeaponEnded(type) == true)
        {
            haveMoney = false;
            m_buildingGUI.ShowCounter(type, false);
        }

        if (GameMode.GetInSandbox()) { takeMoney = false; }

		if (takeMoney == false)
		{
			createObject = true;
		}
		else
		{
			if (haveMoney == true)
			{
				createObject = true;
			}
		}

        // The no-money blink also shows in sandbox; only the sound is skipped there.
        if (GameSave.IN_LOAD_GAME == false && haveMoney == false)
        {
            m_buildingGUI.NoMoneyBlink();
			if (!GameMode.GetInSandbox())
			{
               	UISounds.NoMoney();
			}
        }

		if (createObject == false)
		{
			m_guiManager.HideWeaponPrice();
		}

		if (createObject == true)
		{
			// Replacing a held object sells it, with a refund through DeleteObject, before the new
			// price is charged.
			if (m_currObject != null)
			{
				DeleteObject(m_currObject);
			}

            if (GameSave.IN_LOAD_GAME == false)
            {
                StopIgnoreSelection();
            }

            if (takeMoney)
			{
				PlayerMoney.Buy(cost);
			}

			GameObject go = null;
			// Marks the next drag as a new purchase, which changes the drop rule in Update and is
			// passed to MouseDown.
			m_needCreateNewObject = true;

            switch (type)
			{

				case MINE:
					go = GameObject.Instantiate(mine_pefabMobile, pos, rotation);
					m_placementMode = FLOOR;
                    if (GameSave.GetTutorialProgress() == 1)
                    {
                        Game.instance.guiManager.SetTutorialStage(TutorialState.MINE_PLACED);
                    }
                break;

				case SPRING:
					go = GameObject.Instantiate(spring_pefab, pos, rotation);
					m_placementMode = FLOOR;
				break;

				case SPRING_L:
					go = GameObject.Instantiate(spring_l_pefab, pos, rotation);
					m_placementMode = FLOOR;
				break;

				case SPRING_R:
					go = GameObject.Instantiate(spring_r_pefab, pos, rotation);
					m_placementMode = FLOOR;
				break;

				case CROSSBOW:
					go = GameObject.Instantiate(crossbow_pefab, pos, rotation);
					// The wall weapons may also sit on any of the four block panels.
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case MINIGUN:
					go = GameObject.Instantiate(minigan_pefab, pos, rotation);
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case GUN:
					go = GameObject.Instantiate(gun_pefab, pos, rotation);
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case AXE:
					go = GameObject.Instantiate(axe_pefab, pos, rotation);
					m_placementMode = CENTER;
				break;

				case SAW:
					go = GameObject.Instantiate(saw_pefab, pos, rotation);
					m_placementMode = CENTER;
				break;

				case GRAVITY:
					go = GameObject.Instantiate(gravitygun_pefab, pos, rotation);
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case TELEPORT:
					// Teleports come from TeleportManager instead of being instantiated. When none
					// is available, go stays null and nothing is added below.
					if (m_tManager.IsTeleportAvailable() == true)
					{
						go = m_tManager.GetTeleport();
						go.transform.position = pos;
						go.transform.rotation = rotation;

						m_placementMode = WALLS | FLOOR | ROOF;
					}
				break;

				case BLOCK:
					go = GameObject.Instantiate(block_pefab, pos, rotation);
					m_placementMode = CENTER;
				break;

				case LIGHTNING:
					go = GameObject.Instantiate(lightning_pefab, pos, rotation);
				LightningManager.AddLightnings(go.gameObject);
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case HOOK:
					go = GameObject.Instantiate(hook_pefab, pos, rotation);
					m_placementMode = CENTER;
				break;

				case FIREGUN:
					go = GameObject.Instantiate(firegun_prefab, pos, rotation);
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case ROCKET:
					go = GameObject.Instantiate(rocket_pefab, pos, rotation);
					m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

				case STAKE:
					go = GameObject.Instantiate(stake_pefab, pos, rotation);
					m_placementMode = WALLS | ROOF;
				break;

                 case BARREL:
                    go = GameObject.Instantiate(barrel_pefab, pos, rotation);
                    m_placementMode = CENTER;
				break;

                 case SHOTGUN:
                    go = GameObject.Instantiate(shotgun_prefub, pos, rotation);
                    m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

                case THUMBTACK:
                    go = GameObject.Instantiate(thumbtack_prefub, pos, rotation);
                    m_placementMode = CENTER;
				break;

                case WATER_POOL:
                    go = GameObject.Instantiate(waterPool_prefub, pos, rotation);
                    m_placementMode = CENTER;
				break;

                case FIST:
                    go = GameObject.Instantiate(fist_prefub, pos, rotation);
                    m_placementMode = WALLS | FLOOR | ROOF;
				break;

                case DISCO:
                    go = GameObject.Instantiate(disco_prefub, pos, rotation);
                    m_placementMode = ROOF | BLOCK_BOTTOM;
				break;

                case SAWGUN:
                    go = GameObject.Instantiate(sawgun_prefub, pos, rotation);
                    m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
				break;

                case DEATHRAY:
                    go = GameObject.Instantiate(deathRay_prefub, pos, rotation);
                    m_placementMode = WALLS;
                    break;

                case SPICKE:
                    {
                        go = GameObject.Instantiate(spicke_prefub, pos, rotation);
                        m_placementMode = ROOF;
                    }
                    break;

                case BLACKHOLE:
                    {
                        go = GameObject.Instantiate(blackhole_prefub, pos, rotation);
                        m_placementMode = CENTER;
                    }
                    break;

                case LASER:
                    {
                        go = GameObject.Instantiate(laserweapon_prefub, pos, rotation);
                        m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
                    }
                    break;

                case ZERO_GRAVITY:
                    {
                        go = GameObject.Instantiate(zerogravity_prefab, pos, rotation);
                        m_placementMode = CENTER;
                    }
                    break;

                case GRANATOMET:
                    {
                        go = GameObject.Instantiate(granatomet_prefab, pos, rotation);
                        m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
                    }
                    break;

                case ACID:
                    {
                        go = GameObject.Instantiate(acid_prefab, pos, rotation);
                        m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
                    }
                    break;

                case MONSTRO:
                    {
                        go = GameObject.Instantiate(monstro_prefab, pos, rotation);
                        m_placementMode = CENTER;
                        _monstroList.Add(go.GetComponent<Monstro>());
                    }
                    break;

                case ICEGUN:
                    {
                        go = GameObject.Instantiate(icegun_prefab, pos, rotation);
                        m_placementMode = CENTER;
                    }
                    break;

                case MINI_LASER:
                    {
                        go = GameObject.Instantiate(minilaser_prefab, pos, rotation);
                        MiniLaserManager.AddLaser(go.gameObject);
                        m_placementMode = WALLS | BLOCK_LEFT | BLOCK_RIGHT | BLOCK_TOP | BLOCK_BOTTOM;
                    }
                    break;
            }

			if (go != null)
			{
				// Placed objects survive scene loads, like the grid itself.
				DontDestroyOnLoad(go);

				m_objects.Add(go);
                GridElement ge = go.GetComponent<GridElement>();
                // The mask set above is stored on the element; CheckPlacements, CheckCollisons and
                // SetZonesVisible read it back from there.
                ge.SetMyPlacementMode(m_placementMode);

				// With selectObject false, SelectObject still sets the type but leaves the object
				// idle and does not hold it.
				SelectObject(go, type, selectObject);
				if (selectObject == true)
				{
					m_canDeleteCurrObjNow = false;
				}

                if (GameSave.IN_LOAD_GAME == false)
                {
					UpdateBaseRotation();
                }
                else
                {
                    // Loading skips dragging, so placement, scale and zone-list membership are
                    // restored from saved values; the quad and radius indicators are hidden.
                    GridElement e = go.GetComponent<GridElement>();
                    e.SetDrawQuad(false);
                    e.SetMyPlacement(forcePlacementType);
                    e.SetDrawRadius(false);
					if (e.GetWeaponType() == SAW || e.GetWeaponType() == AXE)
					{
						go.GetComponent<BaseWeapon>().m_rotationSpeed = forceRotationSpeed;
					}
                    go.transform.localScale = forceScale;


                    switch (forcePlacementType)
                    {
                        case GridElement.PLACEMENT_FLOOR:
                                m_objectsFloor.Add(go);
                            break;

                        case GridElement.PLACEMENT_R_WALL:
                            m_objectsRWall.Add(go);
                            break;

                        case GridElement.PLACEMENT_L_WALL:
                            m_objectsLWall.Add(go);
                            break;

                        case GridElement.PLACEMENT_CEILING:
                            m_objectsRoof.Add(go);
                            break;

                        case GridElement.PLACEMENT_CENTER:
                                m_objectsCenter.Add(go);
                            break;

                        case GridElement.PLACEMENT_BLOCK_LEFT:
                        case GridElement.PLACEMENT_BLOCK_RIGHT:
                        case GridElement.PLACEMENT_BLOCK_TOP:
                        case GridElement.PLACEMENT_BLOCK_BOTTOM:
                            // Like CheckPlacements, a block-panel object is listed as both block
                            // and centre, so clearing the centre also removes it.
                            m_objectsBlock.Add(go);
                            m_objectsCenter.Add(go);
                            break;
                    }
                }
                // Weapon Counter
                WeaponsCounter.AddWeapon(type);
                m_buildingGUI.SetCountWeapon(type, WeaponsCounter.GetWeaponRemaining(type));
                if (WeaponsCounter.IsWeaponEnded(type) == true)
                {
                    m_buildingGUI.EnableButton(type, false);
                }
                m_buildingGUI.ShowCounter(type, true);
                
            }
		}
	}

	/// <summary>
	/// Sells an object: releases it if held, unlinks it from its manager or partner, refunds its
	/// base price, destroys it and frees its counter slot. A null object is ignored.
	/// </summary>
	public void DeleteObject(GameObject obj)
	{
		if (obj == null) { return; }
		if (obj == m_currObject)
		{
			ResetCurrObject();
		}
        // Uses GetComponentInParent so a child object passed in still finds its element.
        GridElement e = obj.GetComponentInParent<GridElement>();

        // Selling a mine in those tutorial states moves the tutorial back to stage 1.
        if (GameSave.GetTutorialProgress() == 1 || GameSave.GetTutorialProgress() == TutorialState.READY_TO_LAUNCH_WEAPONS)
        {
            if (e.GetWeaponType() == MINE)
            {
                Game.instance.guiManager.SetTutorialStage(1);
                GameSave.SetTutorialProgress(1);
            }

        }
        
		if (m_tManager.IsTeleportExist() == true && e.GetWeaponType() == TELEPORT)
		{
			m_tManager.RemoveTeleport(obj);

			Teleport t = obj.GetComponent<Teleport>();
			// DeleteObjectFromLists below refunds the full price, so a teleport that is not the
			// first of its pair takes it back here, for a net refund of 0.
			if (t.IsFirst() == false)
			{
				int cost = GetCost(e.GetWeaponType());
            	PlayerMoney.IncDollars(-cost);
			}

			m_buildingGUI.EnableTeleportButton();
		}

		if (e.GetWeaponType() == BLOCK)
		{
			m_buildingGUI.EnableBlockButton();
			m_addedToBock = false;
			// Everything parented to the block is sold with it, each through its own DeleteObject
			// and refund.
			DestroyObjectsOnBlock();
		}
		else if (e.GetWeaponType() == DISCO)
        {
			m_buildingGUI.EnableDiscoButton();
		}
        else if (e.GetWeaponType() == LIGHTNING)
        {
            Tesla tesla = obj.GetComponent<Tesla>();
            LightningManager.RemoveLightnings(obj);
            // Both parts' flags are reset before the nested call, which runs this branch again for
            // the partner. Deleting the partner refunds one more price and this subtraction takes
            // it back, so selling a pair of cost 230 refunds 230 in total.
            if (tesla.GetDestroyConnected() == true && tesla.GetConnectedPart() != null)
            {
                tesla.ResetDestroyConnected();
                tesla.GetConnectedPart().GetComponent<Tesla>().ResetDestroyConnected();
                DeleteObject(tesla.GetConnectedPart());

                int cost = GetCost(e.GetWeaponType());
                PlayerMoney.IncDollars(-cost);
            }
        }
        else if (e.GetWeaponType() == MINI_LASER)
        {
            MiniLaser miniLaser = obj.GetComponent<MiniLaser>();
			MiniLaserManager.RemoveLaser(obj);
            if (miniLaser.GetDestroyConnected() == true && miniLaser.GetConnectedPart() != null)
            {
                miniLaser.ResetDestroyConnected();
                miniLaser.GetConnectedPart().GetComponent<MiniLaser>().ResetDestroyConnected();
                DeleteObject(miniLaser.GetConnectedPart());

                int cost = GetCost(e.GetWeaponType());
                PlayerMoney.IncDollars(-cost);
            }
        }

        // Refunds the base price and removes the object from every list before it is destroyed.
        DeleteObjectFromLists(obj);
		Destroy(obj);
		m_canDeleteCurrObjNow = false;
		m_guiManager.HideWeaponPrice();
		UISounds.PlaySellWeapon();

		// Clears every remaining object's quad highlight, except during a clear-all, where each
		// deletion would redo this loop.
		if (_processCleanAll == false)
		{
			for (int i = 0; i < m_objects.Count; i++)
			{
				GameObject placedObject = m_objects[i];
				GridElement placedElement = placedObject.GetComponent<GridElement>();
				placedElement.SetDrawQuad(false);
			}
		}
        // Weapons counter 
         WeaponsCounter.RemoveWeapon(e.GetWeaponType());
        // buttons
        if (WeaponsCounter.IsWeaponEnded(e.GetWeaponType()) == false)
        {
            m_buildingGUI.EnableButton(e.GetWeaponType(), true);
        }
        m_buildingGUI.SetCountWeapon(e.GetWeaponType(), WeaponsCounter.GetWeaponRemaining(e.GetWeaponType()));
        m_buildingGUI.ShowCounter(e.GetWeaponType(), false);


	}

	/// <summary>
	/// The i -= 1 repeats the same slot after DeleteObject removes that object from m_objects.
	/// </summary>
	void DestroyObjectsOnBlock()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			GameObject obj = m_objects[i];
			if (obj.transform.parent == m_block.transform)
			{
				DeleteObject(obj);
				i -= 1;
			}
		}
	}

	/// <summary>
	/// Makes obj the current object. With doSelect it enters the moving state, leaves the zone
	/// lists (but stays in m_objects), shows its allowed zones, moves its sprites to the
	/// SelectedWeapon layer and shows its price.
	/// </summary>
	public void SelectObject(GameObject obj, int type = -1, bool doSelect = true)
	{
		m_currObject = obj;
		// Unparenting takes an object off its block while dragging; CheckPlacements parents it
		// again if it snaps back onto a panel.
		m_currObject.transform.parent = null;
		m_currElement = obj.GetComponent<GridElement>();

		if (type != -1)
		{
			m_currElement.SetWeaponType(type);
		}

        if (doSelect == true)
        {
            m_currElement.SetState(GridElement.BUILDING_MOVING);
            DeleteObjectFromLists(obj, true);
            SetZonesVisible(true);

            obj.GetComponent<BaseWeapon>().SetWeaponInMouse(true);
			SetObjectSortingLayerRecursively(obj, "SelectedWeapon");

			obj.GetComponent<BaseWeapon>().SetProgressorLayer("SelectedWeapon");

            // show weapon price
            int cost = m_weaponsBaseCost[m_currElement.GetWeaponType()];
            m_guiManager.ShowWeaponPrice(cost);
            m_buildingGUI.ShowCounter(m_currElement.GetWeaponType(), true);
        }
        else
        {
            m_currElement.SetState(GridElement.BUILDING_IDLE);
            m_currObject = null;
            m_currElement = null;
		}
	}

    /// <summary>
    /// True when obj's collider overlaps no other placed object under these rules: the dragged
    /// object and its children, ignoreObj, objects on the block it just snapped to, pairs both
    /// already on the block, and (for block-capable weapons) the block itself are ignored. Each
    /// object it overlaps blinks.
    /// </summary>
    bool CheckCollisons(GameObject obj, bool hideQuad = true, GameObject ignoreObj = null)
	{
		BoxCollider2D wieapon = obj.GetComponent<BoxCollider2D>();
		m_placementMode = m_currElement.GetMyPlacementMode();
        int myBL = m_placementMode & BLOCK_LEFT;
        int myBR = m_placementMode & BLOCK_RIGHT;
        int myBT = m_placementMode & BLOCK_TOP;
        int myBB = m_placementMode & BLOCK_BOTTOM;

        bool onBlock = myBL > 0 || myBR > 0 || myBT > 0 || myBB > 0;

        bool canBePlacedCollisons = true;
		for(int i = 0; i < m_objects.Count; i++)
		{
			GameObject w = m_objects[i];
			GridElement e = w.GetComponent<GridElement>();

			// hideQuad clears other objects' highlights. It is off in the block loop in Update so
			// the attached objects' highlights survive.
			if (w != obj && hideQuad == true)
			{
				e.SetDrawQuad(false);
			}
			if (m_addedToBock == true && w.transform.parent == m_block.transform)
			{
				continue;
			}
			bool checkObjsOnBlock = false;
			if (m_block && w.transform.parent == m_block.transform && obj.transform.parent == m_block.transform)
			{
				checkObjsOnBlock = true;
			}

            bool checkEnoughToBlockWall = true;
            if (onBlock == false)
            {
                checkEnoughToBlockWall = true;
            }

            // A weapon that can mount on block panels must be able to touch the block, so the
            // block is left out of its overlap test.
            if (onBlock == true)
            {
                if (e.GetWeaponType() == BLOCK)
                {
                    checkEnoughToBlockWall = false;
                }
            }

                if (w != obj && checkEnoughToBlockWall == true && w.transform.parent != obj.transform && checkObjsOnBlock == false
                    && w != ignoreObj)
                {
                    BoxCollider2D placedWeapon = w.GetComponent<BoxCollider2D>();
                    bool checkColliders = placedWeapon.bounds.Intersects(wieapon.bounds);
                    if (checkColliders == true)
                    {
                        w.GetComponent<GridElement>().AlreadyPlacedBlink();
                        canBePlacedCollisons = false;
                    }
                }
		}
		return canBePlacedCollisons;
    }

    /// <summary>
    /// Chooses where the dragged object snaps, in a fixed order: block panels, left wall, right
    /// wall, floor, roof, then centre. The first match sets the placement code, may move
    /// m_screenPos to the zone edge, sets rotation or mirror, and returns true. False means no
    /// allowed zone is under the object.
    /// </summary>
    private bool CheckPlacements(GameObject obj, bool deleteFromLists)
    {
        BoxCollider2D wieapon = obj.GetComponent<BoxCollider2D>();
        m_placementMode = m_currElement.GetMyPlacementMode();
        int myPlacement = m_placementMode;
        int myW = myPlacement & WALLS;
        int myC = myPlacement & CENTER;
        int myF = myPlacement & FLOOR;
        int myR = myPlacement & ROOF;
        int myBL = myPlacement & BLOCK_LEFT;
        int myBR = myPlacement & BLOCK_RIGHT;
        int myBT = myPlacement & BLOCK_TOP;
        int myBB = myPlacement & BLOCK_BOTTOM;

        // On the dragged object, list membership is rebuilt each frame. It is removed here and
        // added back to whichever zone list matches below.
        if (deleteFromLists == true)
        {
            DeleteObjectFromLists(obj, true);
        }

        if (m_block)
		{
			m_addedToBock = false;
			
			if (deleteFromLists == true)
			{
				obj.transform.parent = null;
			}


			// Block panels are tested by cursor position, not collider overlap. Example for the
			// left panel at scale 1: the cursor is moved 70 pixels right of and 50 below the
			// panel's screen point, and the object is mirrored.
			if (myBL == BLOCK_LEFT && m_blockLeft)
			{
				bool onLeftPanel = CheckCursorIn(m_blockLeft);
				if (onLeftPanel == true)
				{
					Vector3 panelPoint = Camera.main.WorldToScreenPoint(m_blockLeft.transform.position);
					m_screenPos.x = panelPoint.x + 70 * m_gameScale;
					m_screenPos.y = panelPoint.y - 50 * m_gameScale;
					obj.transform.localScale = new Vector3(-1, obj.transform.localScale.y, obj.transform.localScale.z);
					obj.transform.eulerAngles = new Vector3(0, 0, 0);
					m_currElement.SetMyPlacement(GridElement.PLACEMENT_BLOCK_LEFT);
					m_addedToBock = true;
				}
			}

			if (myBR == BLOCK_RIGHT && m_blockRight)
			{
				bool onRightPanel = CheckCursorIn(m_blockRight);
				if (onRightPanel == true)
				{
					Vector3 panelPoint = Camera.main.WorldToScreenPoint(m_blockRight.transform.position);
					m_screenPos.x = panelPoint.x - 20 * m_gameScale;
					m_screenPos.y = panelPoint.y - 50 * m_gameScale;
					m_currElement.SetMyPlacement(GridElement.PLACEMENT_BLOCK_RIGHT);
					obj.transform.eulerAngles = new Vector3(0, 0, 0);
					m_addedToBock = true;
				}
			}

			if (myBT == BLOCK_TOP && m_blockTop)
			{
				bool onTopPanel = CheckCursorIn(m_blockTop);
				if (onTopPanel == true)
				{
					Vector3 panelPoint = Camera.main.WorldToScreenPoint(m_blockTop.transform.position);
					m_screenPos.x = panelPoint.x + 50 * m_gameScale;
					m_screenPos.y = panelPoint.y - 70 * m_gameScale;
					obj.transform.eulerAngles = new Vector3(0, 0, 90);
					obj.transform.eulerAngles = new Vector3(0, 0, 90);
					m_currElement.SetMyPlacement(GridElement.PLACEMENT_BLOCK_TOP);
					m_addedToBock = true;
				}
			}

			if (myBB == BLOCK_BOTTOM && m_blockBottom)
			{
				bool onBottomPanel = CheckCursorIn(m_blockBottom);
				if (onBottomPanel == true)
				{
					Vector3 panelPoint = Camera.main.WorldToScreenPoint(m_blockBottom.transform.position);
					m_screenPos.x = panelPoint.x + 50 * m_gameScale;
					m_screenPos.y = panelPoint.y + 20 * m_gameScale;
					obj.transform.eulerAngles = new Vector3(0, 0, -90);
					m_currElement.SetMyPlacement(GridElement.PLACEMENT_BLOCK_BOTTOM);
					m_addedToBock = true;
				}
			}

			// The block becomes the parent so the object moves with it, and the fixed-zone flag
			// changes the hotspot in the next position pass.
			if (m_addedToBock)
			{
				obj.transform.parent = m_block.transform;

				if (deleteFromLists == true)
				{
					m_objectsCenter.Add(obj);
					m_objectsBlock.Add(obj);
				}
				m_currElementInFixedZone = true;
				return true;
			}
		}

		// Walls snap x to the clamped drag edge and set m_needCheckVerticalBorder, so CheckBorders
		// then keeps y clear of the floor and roof.
		if (myW == WALLS)
		{
			bool intersectsLeftWall = CheckIntersection(wieapon, m_leftWall);
			if (intersectsLeftWall == true)
			{
				m_screenPos.x = X_CHECK_POS_1;
				obj.transform.eulerAngles = new Vector3(0, 0, 0);

                m_objectsLWall.Add(obj);
				
				m_currElement.SetMyPlacement(GridElement.PLACEMENT_L_WALL);
				m_currElementInFixedZone = true;
				m_needCheckVerticalBorder = true;
				return true;
			}

			bool intersectsRightWall = CheckIntersection(wieapon, m_rightWall);
			if (intersectsRightWall == true)
			{
				m_screenPos.x = X_CHECK_POS_2;
				obj.transform.localScale = new Vector3(-1, obj.transform.localScale.y, obj.transform.localScale.z);
				obj.transform.eulerAngles = new Vector3(0, 0, 0);

                m_objectsRWall.Add(obj);

				m_currElement.SetMyPlacement(GridElement.PLACEMENT_R_WALL);
				m_currElementInFixedZone = true;
				m_needCheckVerticalBorder = true;
				return true;
			}
		}

		// Floor and roof snap y to the drag limits, turn the object 90 or -90 degrees, and ask
		// CheckBorders to keep x clear of the walls.
		if (myF == FLOOR)
		{
			bool intersectsFloor = CheckIntersection(wieapon, m_floor);
			if (intersectsFloor == true)
			{
				m_screenPos.y = Y_CHEK_POS_1;
				obj.transform.eulerAngles = new Vector3(0, 0, 90);

                m_objectsFloor.Add(obj);
				// The floor stores placement code PLACEMENT_FLOOR (1). The load switch in CreateObject maps
				// code 1 to the floor list, so the two must change together.
				m_currElement.SetMyPlacement(GridElement.PLACEMENT_FLOOR);
				m_currElementInFixedZone = true;
				m_needCheckHorizontalBorder = true;
				return true;
			}
		}

		if (myR == ROOF)
		{
			bool intersectsRoof = CheckIntersection(wieapon, m_roof);
			if (intersectsRoof == true)
			{
				m_screenPos.y = Y_CHEK_POS_2;
				obj.transform.eulerAngles = new Vector3(0, 0, -90);

                m_objectsRoof.Add(obj);
				
				m_currElement.SetMyPlacement(GridElement.PLACEMENT_CEILING);
				m_currElementInFixedZone = true;
				m_needCheckHorizontalBorder = true;
				return true;
			}
		}

		// The centre is valid only when the object touches at least one of the three centre zones
		// and none of the five red zones.
		if (myC == CENTER)
		{
            bool intersectsCenter = CheckIntersection(wieapon, m_center1)
					|| 	CheckIntersection(wieapon, m_center2) || CheckIntersection(wieapon, m_center3);

			bool intersectsRedCenter = CheckIntersection(wieapon, m_center_red)
				|| CheckIntersection(wieapon, m_center_red2) || CheckIntersection(wieapon, m_center_red3)
				|| CheckIntersection(wieapon, m_center_red4) || CheckIntersection(wieapon, m_center_red5);

			if (intersectsCenter == true)
			{
				if (intersectsRedCenter == false)
				{
					if (deleteFromLists == true)
					{
						obj.transform.eulerAngles = m_baseRotation;
						m_objectsCenter.Add(obj);
					}
					
					m_currElement.SetMyPlacement(GridElement.PLACEMENT_CENTER);
					return true;
				}
			}
		}
        return false;
    }

	/// <summary>
	/// Keeps wall objects away from the floor and roof, and floor or roof objects away from the
	/// walls, by a margin of half the element's sizeY plus 40 (45 at the top) scaled pixels.
	/// Example at scale 1 with sizeY 20 the margin is 20 * 5 / 2 + 40 = 90 pixels.
	/// </summary>
	private void CheckBorders()
	{
		float deltaFix = 0;
		float cellFix = 0;
		if (m_needCheckHorizontalBorder)
		{
			// sizeY is used on the horizontal axis as well, since floor and roof objects are
			// turned 90 degrees.
			cellFix = (m_currElement.sizeY * CELL_SIZE / 2 + 40) * m_gameScale;
			deltaFix = cellFix + X_CHECK_POS_1;
			if (m_screenPos.x < deltaFix)
			{
				m_screenPos.x = deltaFix;
			}
			cellFix = (m_currElement.sizeY * CELL_SIZE / 2 + 40) * m_gameScale;

			deltaFix = SCREEN_WIDTH - cellFix - X_CHECK_POS_1;
			if (m_screenPos.x > deltaFix)
			{
				m_screenPos.x = deltaFix;
			}
		}

		if (m_needCheckVerticalBorder)
		{
			cellFix = (m_currElement.sizeY * CELL_SIZE / 2 + 40) * m_gameScale;
			deltaFix = Y_CHEK_POS_1 + cellFix;
			if (m_screenPos.y < deltaFix)
			{
				m_screenPos.y = deltaFix;
			}
			cellFix = (m_currElement.sizeY * CELL_SIZE / 2 + 45) * m_gameScale;
			deltaFix = Y_CHEK_POS_2 - cellFix;
			if (m_screenPos.y > deltaFix)
			{
				m_screenPos.y = deltaFix;
			}
		}
		// The flags hold for one frame only; CheckPlacements sets them again whenever the object
		// is still on a wall, floor or roof.
		m_needCheckHorizontalBorder = false;
		m_needCheckVerticalBorder = false;
	}


	/// <summary>
	/// Logs list sizes; the block list is not included.
	/// </summary>
	public void PrintLists()
	{
		Debug.Log("--------------------");
		Debug.Log("ALL: " + m_objects.Count);
		Debug.Log("floor: " + m_objectsFloor.Count);
		Debug.Log("l wall: " + m_objectsLWall.Count);
		Debug.Log("r wall: " + m_objectsRWall.Count);
		Debug.Log("roof: " + m_objectsRoof.Count);
		Debug.Log("center: " + m_objectsCenter.Count);
		Debug.Log("--------------------");
	}


	/// <summary>
	/// The non-Do methods hand the request to ClearScreen; the Do* methods do the actual removal.
	/// </summary>
	public void ClearFloor()
	{
		m_clearScreen.Clear(ClearScreen.CLEAR_FLOOR);
	}

	public void DoClearFloor(bool silent = false)
	{
		ClearObjList(m_objectsFloor, silent);
    }

    public void ClearCeiling()
	{
		m_clearScreen.Clear(ClearScreen.CLEAR_ROOF);
	}

	public void DoClearCeiling(bool silent = false)
	{
		ClearObjList(m_objectsRoof, silent);
    }

    public void ClearCenter()
	{
		m_clearScreen.Clear(ClearScreen.CLEAR_CENTER);
	}

	public void DoClearCenter(bool silent = false)
	{
		ClearObjList(m_objectsCenter, silent);
    }

    public void ClearLeftWall(bool silent = false)
	{
		ClearObjList(m_objectsLWall, silent);
	}

	public void ClearRightWall(bool silent = false)
	{
		ClearObjList(m_objectsRWall, silent);
	}

	public void ClearWalls()
	{
		m_clearScreen.Clear(ClearScreen.CLEAR_WALLS);
	}

	public void DoClearWalls(bool silent = false)
	{
		ClearLeftWall(silent);
		ClearRightWall(silent);
	}

    public void ClearAll()
	{
		m_clearScreen.Clear(ClearScreen.CLEAR_ALL);
	}

    /// <summary>
    /// Silent clearing destroys objects with no refund, sound or counter update, then empties
    /// m_objects directly, since silent ClearObjList does not remove objects from it.
    /// </summary>
    public void DoCLearAllSilent()
    {
        _processCleanAll = true;
        DoClearFloor(true);
        DoClearCeiling(true);
        DoClearCenter(true);
        DoClearWalls(true);
        m_objects.Clear();
        _processCleanAll = false;
    }

    /// <summary>
    /// Non-silent clearing sells every object through DeleteObject, so each is refunded.
    /// _processCleanAll skips the per-deletion quad reset.
    /// </summary>
    public void DoCLearAll()
	{
		Achievement131.Progress();
		_processCleanAll = true;
		DoClearFloor(false);
		DoClearCeiling(false);
		DoClearCenter(false);
		DoClearWalls(false);
        _processCleanAll = false;
    }

    /// <summary>
    /// Always handles slot 0: i-- then the loop's i++ returns to 0. Both paths remove the object
    /// from objs, so the list shrinks until the loop ends.
    /// </summary>
    private void ClearObjList(List<GameObject> objs, bool silent= false)
    {
        for (int i = 0; i < objs.Count; i++)
        {
            GameObject obj = objs[i];
            i--;
            if (silent == true)
            {
                Destroy(obj);
                objs.Remove(obj);
            }
            else
            {
                DeleteObject(obj);
            }
        }

        objs.Clear();
    }

	/// <summary>
	/// With onlyPlacements false, this is the sell path: the object leaves m_objects, its base
	/// price is refunded and any Monstro is dropped. With true, only the zone lists are updated for
	/// re-placement.
	/// </summary>
	void DeleteObjectFromLists(GameObject obj, bool onlyPlacements = false)
	{
		if (onlyPlacements == false)
		{
			GridElement e = obj.GetComponent<GridElement>();
			int cost = GetCost(e.GetWeaponType());
			m_objects.Remove(obj);
			PlayerMoney.IncDollars(cost);
            Monstro monstro = obj.GetComponent<Monstro>();
            if (monstro != null)
            {
                _monstroList.Remove(monstro);
            }

        }
		m_objectsLWall.Remove(obj);
		m_objectsRWall.Remove(obj);
		m_objectsFloor.Remove(obj);
		m_objectsCenter.Remove(obj);
		m_objectsRoof.Remove(obj);
        m_objectsBlock.Remove(obj);
    }

	/// <summary>
	/// The cursor's z is matched to the zone's z so only x and y decide containment.
	/// </summary>
	private bool CheckCursorIn(GameObject B)
	{
		Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePosition.z = B.transform.position.z;

		BoxCollider2D bc = B.GetComponent<BoxCollider2D>();
		if (bc.bounds.Contains(mousePosition))
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// A 3D bounds overlap test; the two colliders' z extents must overlap too.
    /// </summary>
    private bool CheckIntersection(BoxCollider2D colliderA, GameObject B)
	{
		BoxCollider2D colliderB = B.GetComponent<BoxCollider2D>();
		if (colliderA.bounds.Intersects(colliderB.bounds))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows each zone allowed by the held element's mask, or hides them all when flag is false or
	/// nothing is held. While loading it does nothing unless forceSet is true.
	/// </summary>
	public void SetZonesVisible(bool flag, bool forceSet = false)
	{
        if (GameSave.IN_LOAD_GAME == true && forceSet == false)
        {
            return;
        }

        if (flag == true && m_currElement)
		{
			m_placementMode = m_currElement.GetMyPlacementMode();
			m_leftWall.SetActive((m_placementMode &  WALLS) > 0);
			m_rightWall.SetActive((m_placementMode & WALLS) > 0);
			m_center1.SetActive((m_placementMode & CENTER) > 0);
			m_center2.SetActive((m_placementMode & CENTER) > 0);
			m_center3.SetActive((m_placementMode & CENTER) > 0);
			m_center_red.SetActive((m_placementMode & CENTER) > 0);
			m_center_red2.SetActive((m_placementMode & CENTER) > 0);
			m_center_red3.SetActive((m_placementMode & CENTER) > 0);
			m_center_red4.SetActive((m_placementMode & CENTER) > 0);
			m_center_red5.SetActive((m_placementMode & CENTER) > 0);
			m_floor.SetActive((m_placementMode & FLOOR) > 0);
			m_roof.SetActive((m_placementMode & ROOF) > 0);

            // A block panel is switched only when no attached object already uses it; top and
            // bottom panels also need a level-2 block. An occupied panel keeps its last state.
            if (m_block)
			{
				if (IsBlockZoneAvaible(GridElement.PLACEMENT_BLOCK_LEFT) == true)
				{
					m_blockLeft.SetActive((m_placementMode & BLOCK_LEFT) > 0);
				}
				if (IsBlockZoneAvaible(GridElement.PLACEMENT_BLOCK_RIGHT) == true)
				{
					m_blockRight.SetActive((m_placementMode & BLOCK_RIGHT) > 0);
				}
				if (IsBlockZoneAvaible(GridElement.PLACEMENT_BLOCK_TOP) == true)
				{
					m_blockTop.SetActive((m_placementMode & BLOCK_TOP) > 0 && m_block.GetComponent<Block>().GetLevel() == 2);
				}
				if (IsBlockZoneAvaible(GridElement.PLACEMENT_BLOCK_BOTTOM) == true)
				{
					m_blockBottom.SetActive((m_placementMode & BLOCK_BOTTOM) > 0 && m_block.GetComponent<Block>().GetLevel() == 2);
				}
			}

		}
		else
		{
			m_leftWall.SetActive(false);
			m_rightWall.SetActive(false);
			m_center1.SetActive(false);
			m_center2.SetActive(false);
			m_center3.SetActive(false);
			m_center_red.SetActive(false);
			m_center_red2.SetActive(false);
			m_center_red3.SetActive(false);
			m_center_red4.SetActive(false);
			m_center_red5.SetActive(false);
			m_floor.SetActive(false);
			m_roof.SetActive(false);

            if (m_block)
			{
				m_blockLeft.SetActive(false);
				m_blockRight.SetActive(false);
				m_blockTop.SetActive(false);
				m_blockBottom.SetActive(false);
			}
		}
	}
		
	public void AllWeaponsPlayMode()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			BaseWeapon w = m_objects[i].GetComponent<BaseWeapon>();
			w.PlayModeOnNextFrame();
		}
	}

	public void AllWeaponsBuildingMode()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			BaseWeapon w = m_objects[i].GetComponent<BaseWeapon>();
			w.BuildingMode();
		}
	}

	public void AllWeaponsFatalityWaitMode()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			BaseWeapon w = m_objects[i].GetComponent<BaseWeapon>();
			w.FatalityWaitMode();
		}
	}

	/// <summary>
	/// Saves the whole m_objects list, including a held object.
	/// </summary>
	public void _SaveObjects()
	{
		GameSave.SetObjects(m_objects);
        GameSave.Save();
	}

    public void _SaveSandboxObjects()
    {
        GameSave.SetSandboxObjects(m_objects);
        GameSave.Save();
    }

    public void DestroyOldWeapons()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			GameObject obj = m_objects[i];
			Destroy(obj);
		}
		m_objects.Clear();
	}

	public void AllWeaponsDisableCollider()
	{
	}

	/// <summary>
	/// Registers the block and its four panels. Block placement, block collisions and zone display
	/// do nothing until this has been called with a block.
	/// </summary>
	public void SetBlockZones(GameObject block, GameObject leftZone, GameObject rightZone, GameObject blockTop, GameObject blockBottom)
	{
		m_block = block;
		m_blockLeft = leftZone;
		m_blockRight = rightZone;
		m_blockTop = blockTop;
		m_blockBottom = blockBottom;
	}


	public void MouseOverChangeRotateDirrection()
	{
		m_canHideRotationB = false;
	}

	public void MouseOutChangeRotateDirrection()
	{
        m_canHideRotationB = true;
    }

	/// <summary>
	/// Acts on the hovered object, not the held one; only axes, saws and barrels respond.
	/// </summary>
	public void ChangeCurrentObjectRotation()
	{
		if (m_objectUnderMouse && m_elementUnderMouse)
		{
			switch (m_elementUnderMouse.GetWeaponType())
			{
				case AXE:

					AxeHolder a = m_objectUnderMouse.GetComponent<AxeHolder>();
					a.ChangeDirrection();
                    UISounds.SwapRotationWeapon();
                    break;

				case SAW:

					Saw s = m_objectUnderMouse.GetComponent<Saw>();
					s.ChangeDirrection();
                    UISounds.SwapRotationWeapon();
                    break;

                case BARREL:

                    BarrelHolder bh = m_objectUnderMouse.GetComponent<BarrelHolder>();
                    bh.ChangeDirrection();
                    UISounds.SwapRotationWeapon();
                    break;
            }
		}
	}

	public GameObject GetBlock()
	{
		return m_block;
	}

	public bool IsCurrObjectExist()
	{
		return m_currObject != null;
	}

    public void StopIgnoreSelection()
    {
        m_ignoreSelection = false;
    }

    /// <summary>
    /// Clears hover and stops hover scanning and click-to-pick-up until StopIgnoreSelection, which
    /// CreateObject calls whenever it creates an object outside save loading.
    /// </summary>
    public void IgnoreSelection()
    {
        ResetSelection();
        m_ignoreSelection = true;
    }

	public float GetGameScale()
	{
		return m_gameScale;
	}

	public void SetDisco(GameObject d)
	{
		m_disco = d;
	}

	public GameObject GetDisco()
	{
		return m_disco;
	}

	public void TrySellSelectedWeapon()
	{
		if (m_currObject)
		{
			
			DeleteObject(m_currObject);
		}
	}

	/// <summary>
	/// Parallel lists: entry i is a sprite of the selected object and its original sorting layer,
	/// filled by SetSortingLayerRecursively and used for the restore.
	/// </summary>
	List<string> m_currObjectLayers = new List<string>();
	List<SpriteRenderer> m_currObjectSprites = new List<SpriteRenderer>();
	/// <summary>
	/// Clears the lists first, so only one object's original layers are recorded at a time.
	/// </summary>
	public void SetObjectSortingLayerRecursively(GameObject obj, string name)
	{
		m_currObjectLayers.Clear();
		m_currObjectSprites.Clear();
		SetSortingLayerRecursively(obj, name);
	}

    public void SetSortingLayerRecursively(GameObject obj, string name)
	{
		SpriteRenderer spr = obj.GetComponent<SpriteRenderer>();
		if (spr != null)
		{
			m_currObjectLayers.Add(spr.sortingLayerName);
			m_currObjectSprites.Add(spr);
			// Sprites on "Weapons1Front" are raised by 100 in sorting order as well, keeping their
			// front position inside the shared SelectedWeapon layer; the restore lowers them by
			// 100 again.
			if (spr.sortingLayerName == "Weapons1Front")
			{
				spr.sortingOrder += 100;
			}
			spr.sortingLayerName = name;
		}

		Transform t = obj.transform;
		int count = t.childCount;
		for (int i = 0; i < count; i++)
		{
			SetSortingLayerRecursively(t.GetChild(i).gameObject, name);
		}
	}

	public void RestoreObjectSortingLayers(GameObject obj)
	{
		m_currSprLayerId = 0;
		RestoreSortingLayerRecursively(obj);
		m_currObjectLayers.Clear();
		m_currObjectSprites.Clear();
	}

	int m_currSprLayerId = 0;
	/// <summary>
	/// Works from the recorded lists rather than from obj, so it undoes the most recent
	/// SetObjectSortingLayerRecursively call.
	/// </summary>
	public void RestoreSortingLayerRecursively(GameObject obj)
	{
		for (int i = 0; i < m_currObjectSprites.Count; i++)
		{
			m_currObjectSprites[i].sortingLayerName = m_currObjectLayers[i];
			if (m_currObjectLayers[i] == "Weapons1Front")
			{
				SpriteRenderer spr = m_currObjectSprites[i];
				spr.sortingOrder -= 100;
			}
		}
	}


	/// <summary>
	/// Blocks are skipped here.
	/// </summary>
	public void ResetAllWeaponslevel()
	{

		for (int i = 0; i < m_objects.Count; i++)
		{
			GridElement e = m_objects[i].GetComponent<GridElement>();
			int type = e.GetWeaponType();
			if(type == BLOCK)
			{
				continue;
			}
			BaseWeapon w = m_objects[i].GetComponent<BaseWeapon>();
			w.InitLevel(0);
		}
	}

	/// <summary>
	/// Both spring variants are treated as SPRING, so a spring level update reaches all three
	/// spring types.
	/// </summary>
	public void UpdateWeaponslevel(int weaponType, int lvl)
	{

		for (int i = 0; i < m_objects.Count; i++)
		{
			GridElement e = m_objects[i].GetComponent<GridElement>();
			int type = e.GetWeaponType();
			if (type == SPRING_L || type == SPRING_R)
			{
				type = SPRING;
			}

			if (type == weaponType)
			{
				BaseWeapon w = m_objects[i].GetComponent<BaseWeapon>();
				w.InitLevel(lvl);
			}
		}
	}


    public List<Monstro> GetAllMonsters()
    {
        return _monstroList;
    }

	/// <summary>
	/// A block panel counts as free while no attached object holds that placement.
	/// </summary>
	private bool IsBlockZoneAvaible(int zone)
	{
		for (int i = 0; i < m_objectsBlock.Count; i++)
		{
			GridElement e = m_objectsBlock[i].GetComponent<GridElement>();
			if (e.GetMyPlacement() == zone)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Parents every block-list object back onto the current block.
	/// </summary>
	public void SetOnblockObjectParentToBlock()
	{
		if (m_block)
		{
			for (int i = 0; i < m_objectsBlock.Count; i++)
			{
				m_objectsBlock[i].transform.parent = m_block.transform;
			}
		}
	}

    /// <summary>
    /// The i-- keeps the loop on the same slot after DeleteObject shifts the list.
    /// </summary>
    public void DeleteLockedWeapon()
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            if(LockWeaponForMobile.IsWeaponInLockList(m_objects[i]))
            {
                DeleteObject(m_objects[i]);
                i--;
            }
        }
    }

    public bool IsHaveLockedWeapon()
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            if (LockWeaponForMobile.IsWeaponInLockList(m_objects[i]))
            {
                return true;
            }
        }
        return false;
    }

    public void FullVersionWeapon()
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            if (LockWeaponForMobile.IsWeaponInLockList(m_objects[i]))
            {
                m_objects[i].GetComponent<GridElement>().ShowGoldBack(false, true);
            }
        }
    }

    public GameObject GetGoldenBackPref()
    {
        return m_goldWeaponBackPref;
    }

    public List<GameObject> GetObjects()
    {
        return m_objects;
    }

    /// <summary>
    /// Sums base prices of all placed objects, held one included, by the same table used for
    /// refunds, so the total equals what selling everything one by one would return, apart from the
    /// teleport and pair adjustments in DeleteObject.
    /// </summary>
    public int GetCurrentRoomSetupCost()
    {
        int cost = 0;
        for (int i = 0; i < m_objects.Count; i++)
        {
            GridElement e = m_objects[i].GetComponent<GridElement>();
            cost += m_weaponsBaseCost[e.GetWeaponType()];
        }

        return cost;
    }
}
