/*
 * Keeps the orthographic main camera sized to the UI canvas and publishes the resulting scale
 * factors as static fields, then adds a temporary zoom toward the ragdoll and a short random shake
 * on top. While zoom is on, Update eases the camera toward the ragdoll. Afterwards it eases back
 * to the position captured when the zoom began, and it calls UpdateScreenSize only outside zoom.
 * GoToMenu and GoToGame animate a shared static scaler between 1.3 and 1, which UpdateScreenSize
 * multiplies into the target size. The camera object persists across scene loads.
 */
using UnityEngine;
using System.Collections;

public class MainCamera : MonoBehaviour
{
	/// <summary>
	/// Recomputed on every frame outside zoom; the scales are screen pixels per canvas unit, with
	/// one world unit counted as 100 canvas units.
	/// </summary>
	public static float HALF_DELTA_Y = 0f;
	public static float HALF_DELTA_X = 0f;
	public static float GAME_SCALE_Y = 1f;
	public static float GAME_SCALE_X = 1f;
	public static float REAL_WIDTH = 1920f;
	public static float REAL_HEIGHT = 1280f;

	private Canvas m_canvas;
	private Camera m_camera;

	private GameBackground m_back;

	private const float MAX_ZOOM = 2.5f;
	private const float ZOOM_SPEED = 0.1f;
	private bool m_zoomEnded = true;

	private Vector3 m_preZoomPos;
	private Vector3 m_shakeOffset;
	private bool m_inShake = false;
	private bool m_inZoom = false;
	private bool m_wasInZoom = false;
	private float m_shakeForce;
	private float m_shakeTime;
	private const float MAX_SHAKE_TIME = 0.1f;

	private static float m_mainMenuScaler = 1.3f;
	private static float m_currentMenuScaler = m_mainMenuScaler;
	/// <summary>
	/// Applied once in Start to the camera's local y.
	/// </summary>
	private static float m_mobileOffsetY = -0.4f;
	public static float mobileOffsetY
	{
		get { return m_mobileOffsetY; }
	}

	void Start ()
	{
        m_camera = GetComponent<Camera>();
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_mobileOffsetY, transform.localPosition.z);

        UpdateScreenSize ();
		DontDestroyOnLoad (this);
		m_preZoomPos = transform.localPosition;
	}

	void UpdateScreenSize ()
	{
		if (m_canvas == null && GameObject.Find ("Canvas")) {
			m_canvas = GameObject.Find ("Canvas").GetComponent<Canvas> ();
		}
		if (m_canvas == null) {
			return;
		}

		RectTransform rt = (RectTransform)m_canvas.transform;

		// Fits the canvas aspect to the camera aspect: a 1920 by 1080 canvas on a 4:3 screen gives
		// 5.4 * 1.778 / 1.333 = 7.2 before the scaler.
		float cam_size = 5.4f * (rt.sizeDelta.x / rt.sizeDelta.y) / m_camera.aspect * m_currentMenuScaler;

		if(m_camera.aspect > 1.8f)
		{
			cam_size = 5.4f * m_currentMenuScaler;
		}

		// Moves a tenth of the way per call and snaps when done; a shrinking target makes delta
		// negative, so it snaps in that same call.
		float delta = (cam_size - m_camera.orthographicSize) * ZOOM_SPEED;
		m_camera.orthographicSize += delta;
		if (delta < 0.001) {
			m_zoomEnded = true;
			m_camera.orthographicSize = cam_size;
		}
		float cam_height = (m_camera.orthographicSize * 100f) * 2f;
		float cam_width = cam_height * m_camera.aspect;

		GAME_SCALE_X = Screen.width / cam_width;
		GAME_SCALE_Y = Screen.height / cam_height;
		// Half of the camera area that extends past the canvas, in canvas units.
		HALF_DELTA_Y = (cam_height - rt.sizeDelta.y) / 2f;
		HALF_DELTA_X = (cam_width - rt.sizeDelta.x) / 2f;
		REAL_WIDTH = rt.sizeDelta.x;
		REAL_HEIGHT = rt.sizeDelta.y;
	}

	// Update is called once per frame
	void Update ()
	{
		// wasInZoom holds the previous frame's flag, so the start position is captured only on the
		// first frame of a zoom.
		bool wasInZoom = m_wasInZoom;
		m_wasInZoom = m_inZoom;

		// The position is captured when the zoom starts, and the zoom's end eases back to it.
		if (!wasInZoom && m_inZoom && m_zoomEnded) {
			m_preZoomPos = transform.position;
			m_zoomEnded = false;
		}
		//apply shake
		if (m_inShake) {
			m_shakeTime -= Time.deltaTime;
			if (m_shakeTime < 0f) {
				m_inShake = false;
				m_shakeOffset = new Vector3 (0f, 0f, 0f);
			} else {
				m_shakeOffset.x = Random.Range (0f, m_shakeForce);
				m_shakeOffset.y = Random.Range (0f, m_shakeForce);
			}
		}
		//apply zoom
		if (m_inZoom) {
			Game game = Game.instance;
			if (game) {
				Ragdoll r = game.GetRagdoll ();
				if (r) {
					Vector3 trg = r.GetPos ();
					Vector3 dir = trg - transform.position;
					dir *= ZOOM_SPEED;
					dir.z = 0f;
					transform.position = (transform.position + dir);
					// Shrinks 0.1 per frame, down to a floor of 2.5.
					m_camera.orthographicSize -= ZOOM_SPEED;
					if (m_camera.orthographicSize < MAX_ZOOM)
						m_camera.orthographicSize = MAX_ZOOM;
				}
			}
		} else {
			if (!m_zoomEnded) {
				Vector3 trg = m_preZoomPos;
				Vector3 dir = trg - transform.position;
				dir *= ZOOM_SPEED;
				dir.z = 0f;
				transform.position = (transform.position + dir);

			} else {
				// Once the ease-back has ended, x and y stay pinned to the captured position.
				transform.position = new Vector3 (m_preZoomPos.x, m_preZoomPos.y, transform.position.z);
			}
			UpdateScreenSize ();
		}
		// Offsets are drawn between 0 and the force, so the shake only pushes up and to the right.
		transform.position += m_shakeOffset;
	}

	/// <summary>
	/// RPG shakes with force 0.05 and every other type with 0.028, both for 0.1 seconds.
	/// </summary>
	public void Shake (int weaponType)
	{
		m_shakeTime = MAX_SHAKE_TIME;
		m_inShake = true;
		m_shakeForce = 0.028f;
		if (weaponType == (int)WeaponType.RPG)
			m_shakeForce = 0.05f;		
	}

	public void SetInZoom (bool flag)
	{
		m_inZoom = flag;
	}

	public void FatalityMode ()
	{
		m_back = GameObject.Find ("GameBackground").GetComponent<GameBackground> ();
		if (m_back) {
			// Fatality mode renders only the UI, ragdoll, background, fatality and decal layers.
			int mask = LayerMask.GetMask ("UI", "ragdoll", "ragdoll_arms", "ragdoll_legs", "background", "fatality", "decals");
			m_camera.cullingMask = mask;
			
			m_back.ShowBlack ();
		}
	}

	public void NormalMode ()
	{
		m_back = GameObject.Find ("GameBackground").GetComponent<GameBackground> ();
		if (m_back) {
			int mask = LayerMask.GetMask ("Default", "TransparentFX", "Ignore Raycast", "Water", "UI", "walls", "ragdoll", "weapon", "ragdoll_arms", "ragdoll_legs", "bullet", "weaponIgnoreWalls",
                                          "background", "fatality", "placement_grid", "ignore_collision", "decals", "ignoreRagdoll", "bullet_ignore_ragdoll");
            m_camera.cullingMask = mask;
			m_back.ShowNormal ();
		}
	}

	public void GoToMenu ()
	{
		// The other scaling, if it still runs, stops, or the two would hold each other forever.
		StopAllCoroutines ();
		StartCoroutine (CameraScaleToMenu ());
	}

	public void GoToGame ()
	{
		StopAllCoroutines ();
		StartCoroutine (CameraScaleToGame ());
	}

	private IEnumerator CameraScaleToMenu ()
	{
		// Steps 0.02 per frame and clamps onto the target so that the float inequality can end; 1
		// to 1.3 takes about 15 frames.
		while (m_currentMenuScaler != m_mainMenuScaler) {
			m_currentMenuScaler += 0.02f;

			if (m_currentMenuScaler > m_mainMenuScaler)
				m_currentMenuScaler = m_mainMenuScaler;

			yield return null;
		}
	}

	private IEnumerator CameraScaleToGame ()
	{
		while (m_currentMenuScaler != 1f) {
			m_currentMenuScaler -= 0.02f;

			if (m_currentMenuScaler < 1f)
				m_currentMenuScaler = 1f;

			yield return null;
		}
	}

	public float GetSizeX ()
	{
		// Width in canvas units, using the same factor of 100 units per world unit.
		float cam_height = (m_camera.orthographicSize * 100f) * 2f;
		float cam_width = cam_height * m_camera.aspect;
		return cam_width;
	}

	public float GetSizeY ()
	{
		float cam_height = (m_camera.orthographicSize * 100f) * 2f;

		return cam_height;
	}

	public float GetSize ()
	{
		return m_camera.orthographicSize;
	}
}
