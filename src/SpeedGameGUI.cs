/*
 * Controls game speed from four preset buttons, a pause and play pair, and the keys Space and 1 to
 * 4. Button handlers only pick a target speed; Update eases the current speed toward it and pushes
 * each new value to Game.m_timeSpeed and SoundManager. Speed state and the play and pause objects
 * are static, so ResetSpeed works without an instance once some Start has set m_game.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedGameGUI : MonoBehaviour {

	private static float m_currentSpeed = 1.0f;
	private static float _targetSpeed = 1f;
	/// <summary>
	/// Last chosen preset; kept while paused and turned into the target by ButtonPlayClick.
	/// </summary>
	private static GameSpeed _gameSpeed = GameSpeed.DEFAULT;

	private static Game m_game = null;
	private static GameObject m_playButton = null;
	private static GameObject m_pauseButton = null;
	private Button m_025 = null;
	private Button m_05 = null;
	private Button m_1 = null;
	private Button m_2 = null;
	private static bool m_isPaused = false;
	private const bool FADE_SPEED = true;
	/// <summary>
	/// Speed change per second: at a deltaTime of 0.02, each frame moves 0.12, so going from 1 to 2
	/// takes about nine frames.
	/// </summary>
	private const float SPEED_FADE_TIME = 6f;
	/// <summary>
	/// Pausing snaps to 0 once the eased speed reaches this value, and resuming starts from it.
	/// </summary>
	private const float MIN_GAME_SPEED = 0.01f;

	void Start () {
		m_game = GameObject.Find("Game").GetComponent<Game>();
		m_playButton = transform.Find("playButton").gameObject;
		m_pauseButton = transform.Find("pauseButton").gameObject;
		m_025 = transform.Find("button0").GetComponent<Button>();
		m_05 = transform.Find("button1").GetComponent<Button>();
		m_1 = transform.Find("button2").GetComponent<Button>();
		m_2 = transform.Find("button3").GetComponent<Button>();
		m_playButton.SetActive(false);
		// Marks 1x as the selected preset by making its button non-interactable.
		m_1.interactable = false;
	}

	public void Update() {
		if (Input.GetKeyDown(KeyCode.Space)) {
			if (m_isPaused) {
				ButtonPlayClick();
			} else {
				ButtonPauseClick();
			}
		} else if (Input.GetKeyDown(KeyCode.Alpha1)) {
			ButtonClick0();
		} else if (Input.GetKeyDown(KeyCode.Alpha2)) {
			ButtonClick1();
		} else if (Input.GetKeyDown(KeyCode.Alpha3)) {
			ButtonClick2();
		} else if (Input.GetKeyDown(KeyCode.Alpha4)) {
			ButtonClick3();
		}

		if (m_currentSpeed != _targetSpeed) {
			if (_targetSpeed > m_currentSpeed) {
				// The step is capped by the remaining gap, so the speed lands exactly on the
				// target.
				m_currentSpeed += Mathf.Min(Time.deltaTime * SPEED_FADE_TIME, _targetSpeed - m_currentSpeed);
			} else {
				m_currentSpeed -= Mathf.Min(Time.deltaTime * SPEED_FADE_TIME, m_currentSpeed - _targetSpeed);
			}

			// When pausing, any value at or below 0.01 is set straight to 0.
			if (_targetSpeed == 0f && m_currentSpeed <= MIN_GAME_SPEED) {
				m_currentSpeed = 0f;
			}

			m_game.m_timeSpeed = m_currentSpeed;
			SoundManager.SetGameSpeed(m_currentSpeed);
		}
	}

	/// <summary>
	/// Re-enables every preset and clears its hover highlight; initSpeed marks 1x as selected
	/// again.
	/// </summary>
	public void ReserButtons(bool initSpeed = false) {
		m_025.interactable = true;
		m_05.interactable = true;
		m_1.interactable = true;
		m_2.interactable = true;
		m_025.OnPointerExit(null);
		m_05.OnPointerExit(null);
		m_1.OnPointerExit(null);
		m_2.OnPointerExit(null);
		if (initSpeed) {
			m_1.interactable = false;
		}
	}

	public void ButtonClick0() {
		ReserButtons();
		m_025.interactable = false;
		_gameSpeed = GameSpeed.SLOW_0_25;
		// While paused, only the choice is stored; ButtonPlayClick turns it into the target.
		if (m_isPaused) {
			return;
		}
		_targetSpeed = 0.25f;
		// m_currentSpeed has not moved yet, so this writes the current value again; the move
		// toward the new target happens in Update.
		m_game.m_timeSpeed = m_currentSpeed;
		SoundManager.SetGameSpeed(m_currentSpeed);
	}

	public void ButtonClick1() {
		ReserButtons();
		m_05.interactable = false;
		_gameSpeed = GameSpeed.SLOW_0_50;
		if (m_isPaused) {
			return;
		}
		_targetSpeed = 0.5f;
		m_game.m_timeSpeed = m_currentSpeed;
		SoundManager.SetGameSpeed(m_currentSpeed);
	}

	public void ButtonClick2() {
		ReserButtons();
		m_1.interactable = false;
		_gameSpeed = GameSpeed.DEFAULT;
		if (m_isPaused) {
			return;
		}
		_targetSpeed = 1f;
		m_game.m_timeSpeed = m_currentSpeed;
		SoundManager.SetGameSpeed(m_currentSpeed);
	}

	public void ButtonClick3() {
		ReserButtons();
		m_2.interactable = false;
		_gameSpeed = GameSpeed.FAST_2_00;
		if (m_isPaused) {
			return;
		}
		_targetSpeed = 2f;
		m_game.m_timeSpeed = m_currentSpeed;
		SoundManager.SetGameSpeed(m_currentSpeed);
	}

	public void ButtonPauseClick() {
		m_isPaused = true;
		_targetSpeed = 0f;
		m_playButton.SetActive(true);
		m_pauseButton.SetActive(false);
	}

	public void ButtonPlayClick() {
		m_isPaused = false;
		// Resuming starts from MIN_GAME_SPEED, and Update ramps up to the stored preset, e.g. from
		// 0.01 up to 2.
		m_game.m_timeSpeed = MIN_GAME_SPEED;
		m_currentSpeed = m_game.m_timeSpeed;
		switch(_gameSpeed) {
			case GameSpeed.FAST_2_00: 
				_targetSpeed = 2f;
				break;
			case GameSpeed.DEFAULT:
				_targetSpeed = 1f;
				break;
			case GameSpeed.SLOW_0_50:
				_targetSpeed = 0.5f;
				break;
			case GameSpeed.SLOW_0_25:
				_targetSpeed = 0.25f;
				break;
		}
		m_playButton.SetActive(false);
		m_pauseButton.SetActive(true);
	}

	public static void ResetSpeed() {
		// Does nothing until m_game is set; otherwise it restores unpaused 1x at once, with no
		// easing, and turns the underwater sound effect off.
		if (m_game) {
			m_isPaused = false;
			m_game.m_timeSpeed = 1f;
			_targetSpeed = 1f;
			_gameSpeed = GameSpeed.DEFAULT;
			m_currentSpeed = m_game.m_timeSpeed;
			m_playButton.SetActive(false);
			m_pauseButton.SetActive(true);
			SoundManager.SetGameSpeed(m_currentSpeed);
			SoundManager.UnderwaterEffect(false);
		}
	}
}
