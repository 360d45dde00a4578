using UnityEngine;

/// <summary>
/// Screen wipe: the clear camera turns on, then a plane and a line sweep across while progress goes
/// 0 to 1 at 1.5 per second (about 0.67 s).
/// </summary>
public class ClearScreen : MonoBehaviour
{
	float m_progress;
	GameObject m_line;
	GameObject m_plane;
	GameObject m_camera;

	float m_speed = 1.5f;
    bool m_screenMade = false;

    public const int CLEAR_ALL = 1;
    public const int CLEAR_FLOOR = 2;
    public const int CLEAR_ROOF = 3;
    public const int CLEAR_CENTER = 4;
    public const int CLEAR_WALLS = 5;
    public const int NEW_RAGDOLL = 6;

    int m_doAfterClear;

    bool m_needScreen = false;
    bool m_needRagdoll = true;
    bool m_inClear = false;
    ClearPlane m_clearPlane;

    Game m_game;
    PlacementGrid m_grid;

	// Use this for initialization
	void Start()
	{
		m_line = transform.Find("clear_line").gameObject;
		m_plane = transform.Find("ClearPlane").gameObject;
		m_camera = transform.Find("Clear Camera").gameObject;

        m_game = GameObject.Find("Game").GetComponent<Game>();
        m_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
        m_clearPlane = m_plane.GetComponent<ClearPlane>();
        DontDestroyOnLoad(gameObject);
        // Hides the wipe pieces at start without spawning a ragdoll.
        Stop(false);
	}

    // Update is called once per frame
    void Update()
	{ 
		// Half the sweep width: the line runs from -9.6 to 9.6.
		float _maxStep = 9.6f;

		if ( m_inClear )
		{
			if (m_needScreen)
			{
				// Two-frame handshake: Clear turns the camera on, the first Update sets
				// m_screenMade, and the next one swaps the camera for the plane, so the camera
				// renders at least one frame first.
				if (m_screenMade)
				{
					m_camera.SetActive(false);
					m_plane.SetActive(true);
					m_line.SetActive(true);
					
                    // Runs the follow-up action once per Clear, on the frame the plane appears.
                    switch( m_doAfterClear )
                    {
                        case NEW_RAGDOLL:
                            m_game.AfterClearScreen();
                            m_needRagdoll = true;
                            break;
                        case CLEAR_ALL:
                            m_grid.DoCLearAll();
                            m_needRagdoll = false;
                            break;
                        case CLEAR_WALLS:
                            m_grid.DoClearWalls(false);
                            m_needRagdoll = false;
                            break;
                        case CLEAR_CENTER:
                            m_grid.DoClearCenter(false);
                            m_needRagdoll = false;
                            break;
                        case CLEAR_FLOOR:
                            m_grid.DoClearFloor(false);
                            m_needRagdoll = false;
                            break;
                        case CLEAR_ROOF:
                            m_grid.DoClearCeiling(false);
                            m_needRagdoll = false;
                            break;
					}
					// The sweep restarts from 0 at the swap frame, not from when Clear was called.
					m_progress = 0;
					m_needScreen = false;
					m_screenMade = false;
				}
			}

			if( m_inClear )
			{
				m_progress += Time.deltaTime * m_speed;
				// Line x is -9.6 + 19.2 * progress; progress 0.5 puts it at 0.
				m_line.transform.localPosition = new Vector3(-_maxStep + _maxStep * 2f * m_progress, m_line.transform.localPosition.y, m_line.transform.localPosition.z);
				m_clearPlane.SetOffset(m_progress);
				// Only NEW_RAGDOLL sets m_needRagdoll, so only that mode spawns a new ragdoll on
				// Stop.
				if( m_progress > 1 ) Stop(m_needRagdoll);
			}
            if( m_needScreen )
            {
                m_screenMade = true;
            }
		}
	}

    /// <summary>
    /// Calling again mid-wipe restarts it with the new action.
    /// </summary>
    public void Clear( int doAfterClear )
    {
		m_doAfterClear = doAfterClear;
        m_progress = 0;
        m_inClear = true;
        m_needScreen = true;
        m_camera.SetActive(true);

        Game.instance.guiManager.GetBuildingGUI().HideClearButton();

        UISounds.CleanScreen();
    }

    void Stop( bool newRagdoll = true )
    {
        m_inClear = false;
        m_plane.SetActive(false);
        m_camera.SetActive(false);
        m_camera.GetComponent<ClearCamera>().NormalMode();
        m_line.SetActive(false);
        if (newRagdoll)
        {
			m_game.NewRagdoll();
        }
        // Board-clearing modes bring the clear button back; NEW_RAGDOLL does not.
        if( m_doAfterClear == CLEAR_ALL || m_doAfterClear == CLEAR_CENTER || m_doAfterClear == CLEAR_FLOOR || m_doAfterClear == CLEAR_ROOF || m_doAfterClear == CLEAR_WALLS )
        {
			GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().ShowClearButton();
        }
    }

    public ClearCamera GetClearCam()
    {
		// Looked up lazily so this works before Start.
		if (!m_camera)
		{
			m_camera = transform.Find("Clear Camera").gameObject;
		}
		return m_camera.GetComponent<ClearCamera>();
    }
}
