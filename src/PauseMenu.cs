/*
 * Drives the in-game pause menu: a pair of animated doors that close over the game to show menu
 * buttons and an options panel, plus separate save-room and load-room panels. Start finds every
 * child by its hierarchy path, caches the Text and Slider references, and schedules a Hide so the
 * game begins with the doors open. Show and Hide switch grid selection, camera position and menu
 * sounds together. The options panel syncs the volume sliders and the language dropdown with
 * SoundManager and Localization. Leaving for the main menu is delayed a few frames by Update, then
 * the game's scene objects are destroyed by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
	private Animator m_doorsAnimator  = null;
	private GameObject m_doors = null;
	private GameObject m_menuButtons = null;
	private GameObject m_saveMenu = null;
	private GameObject m_loadMenu = null;
	private GameObject m_loadRoomButton = null;
	private GameObject m_saveRoomButton = null;
	/// <summary>
	/// True while the options panel is shown; ShowOptions keeps it in step with the show and hide
	/// animator triggers, and the volume handlers act only while it is set.
	/// </summary>
	private bool m_isOptionOpen = false;
	private GameObject m_options = null;
	MainCamera m_cam = null;
	PlacementGrid m_grid = null;
	Slider m_mainSoundSlider = null;
	Slider m_sfxSlider = null;
	Slider m_musicSlider = null;
	Text m_playText = null;
	Text m_optionsText = null;
	Text m_exitText = null;
	Text m_totalVolume = null;
	Text m_music = null;
	Text m_sounds = null;
	Text m_language = null;
	Text m_loadingText = null;
	Text m_tLoadRoom = null;
	Text m_tSaveRoom = null;
	/// <summary>
	/// Frames to wait once m_needExitToMM is set; Update decrements before testing, so starting
	/// from 5 the teardown runs on the sixth Update.
	/// </summary>
	private int m_exitCounter = 5;
	private bool m_needExitToMM = false;
// Use this for initialization

	void Start () {
		// Every lookup below uses fixed child names, so a renamed child makes Find return null and
		// Start throws. Only the mobile door set is used; the PC door set is deactivated.
		m_doors = transform.Find("doors_holder").Find("doors_mobile").gameObject;
		transform.Find("doors_holder").Find("doors_pc").gameObject.SetActive(false);
		m_saveMenu = transform.Find("SaveRoomGUI").gameObject;
		m_loadMenu = transform.Find("LoadRoomGUI").gameObject;
		m_saveMenu.SetActive(false);
		m_loadMenu.SetActive(false);
		m_menuButtons = m_doors.transform.Find("doorLeft").Find("mainMenuButtons").gameObject;
		m_playText = m_menuButtons.transform.Find("play").Find("Text").gameObject.GetComponent<Text>();
		m_optionsText = m_menuButtons.transform.Find("option").Find("Text").gameObject.GetComponent<Text>();
		m_exitText = m_menuButtons.transform.Find("exit").Find("Text").gameObject.GetComponent<Text>();
		m_totalVolume = m_doors.transform.Find("doorRight").Find("options")
						.Find("t_general").gameObject.GetComponent<Text>();
		m_music = m_doors.transform.Find("doorRight").Find("options")
						.Find("t_music").gameObject.GetComponent<Text>();
		m_sounds = m_doors.transform.Find("doorRight").Find("options")
						.Find("t_sounds").gameObject.GetComponent<Text>();
		m_language = m_doors.transform.Find("doorRight").Find("options")
						.Find("t_language").gameObject.GetComponent<Text>();
		m_loadingText = m_doors.transform.Find("loading_text").GetComponent<Text>();
		m_loadingText.gameObject.SetActive(false);
		m_cam = GameObject.Find("Main Camera").GetComponent<MainCamera>();
		m_doors.SetActive(true);
		m_doorsAnimator = m_doors.GetComponent<Animator>();
		m_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		// After 0.2 seconds the doors open through Hide, with the button click suppressed for that
		// first call.
		StartCoroutine(HideSoon());
		m_options = m_doors.transform.Find("doorRight").Find("options").gameObject;
		SetSliders(
			m_doors.transform.Find("doorRight").Find("options")
					.Find("allSound").GetComponent<Slider>(),
			m_doors.transform.Find("doorRight").Find("options")
					.Find("effects").GetComponent<Slider>(),
			m_doors.transform.Find("doorRight").Find("options")
					.Find("music").GetComponent<Slider>());
		UpdateText();
	}
	
	public void SetSliders(Slider mainSound, Slider sfx, Slider music) {
		m_mainSoundSlider = mainSound;
		m_sfxSlider = sfx;
		m_musicSlider = music;
	}

	/// <summary>
	/// The handler is attached only while the menu is enabled, so a language change made while it
	/// is disabled is not applied to these labels until the next change event.
	/// </summary>
	public void OnEnable () {
		Localization.Instance.OnChangeLang += UpdateText;
	}

	public void OnDisable () {
		Localization.Instance.OnChangeLang -= UpdateText;
	}
	System.Collections.IEnumerator HideSoon() {
		yield return new WaitForSeconds(0.2f);
		// Clearing the flag makes this first Hide skip the button click; Hide sets it back to true
		// for later calls.
		_needHideClick = false;
		Hide ();
	}
	
	// Update is called once per frame
	void Update () {
		if(m_needExitToMM) {
			--m_exitCounter;
			if(m_exitCounter < 0) {
				ExitToMainMenuNow();
				m_needExitToMM = false;
			}
		}
	}
	/// <summary>
	/// Closes the doors over the game; grid selection stays suspended until Hide calls
	/// StopIgnoreSelection, and the camera moves to its menu position.
	/// </summary>
	public void Show() {
		m_grid.IgnoreSelection();
		m_doorsAnimator.SetTrigger("close");
		m_cam.GoToMenu();
		UISounds.PlayGuiButton();
		UISounds.ShowMenu ();
	}
	private bool _needHideClick = true;

	public void Hide() {
		m_grid.StopIgnoreSelection();
		m_doorsAnimator.SetTrigger("open");
		m_cam.GoToGame();
		if (_needHideClick) {
			UISounds.PlayGuiButton ();
		}
		_needHideClick = true;
		UISounds.HideMenu ();
	}

	public void OptionsShow() {
		// Toggles the panel; slider ranges and values are refreshed from SoundManager only when
		// opening, before m_isOptionOpen becomes true.
		if (m_isOptionOpen) {
			ShowOptions(false);
		} else {
			UpdateSoundSettings();
			ShowOptions(true);
		}
	}

	private void ShowOptions(bool _val) {
		// A request for the state the panel is already in returns without firing the animator or
		// playing a sound.
		if (m_isOptionOpen == _val) {
			return;
		}
		if (_val) {
			m_options.GetComponent<Animator>().SetTrigger("show");
			// The dropdown index mirrors the Language enum value, the same mapping SetLanguage
			// uses in reverse.
			m_options.transform.Find("lang").GetComponent<Dropdown>().value = (int)Localization.currentLanguage;
		} else {
			m_options.GetComponent<Animator>().SetTrigger("hide");
		}
		m_isOptionOpen = _val;
		UISounds.PlayGuiButton();
	}

	public void UpdateSoundSettings() {
		if (m_mainSoundSlider != null) {
			// Each slider spans -80 dB up to its own ceiling (0 dB main, +5 dB effects, -5 dB
			// music), all converted with DecibelToLinear, and its value is the stored SoundManager
			// volume converted the same way, so those stored volumes are treated as decibels.
			m_mainSoundSlider.minValue = SoundManager.DecibelToLinear(-80.0f);
			m_mainSoundSlider.maxValue = SoundManager.DecibelToLinear(0.0f);
			m_mainSoundSlider.value = SoundManager.DecibelToLinear(SoundManager.mainVolume);
		}

		if (m_sfxSlider != null) {
			m_sfxSlider.minValue = SoundManager.DecibelToLinear(-80.0f);
			m_sfxSlider.maxValue = SoundManager.DecibelToLinear(5.0f);
			m_sfxSlider.value = SoundManager.DecibelToLinear(SoundManager.sfxVolume);
		}

		if (m_musicSlider != null) {
			m_musicSlider.minValue = SoundManager.DecibelToLinear(-80.0f);
			m_musicSlider.maxValue = SoundManager.DecibelToLinear(-5.0f);
			m_musicSlider.value = SoundManager.DecibelToLinear(SoundManager.musicVolume);
		}
	}

	/// <summary>
	/// Hides the buttons and options and shows the loading text, then leaves the teardown to Update
	/// once m_exitCounter runs out.
	/// </summary>
	private void ExitToMainMenu() {
		m_loadingText.gameObject.SetActive(true);
		m_options.SetActive(false);
		m_menuButtons.SetActive(false);
		m_needExitToMM = true;
		UISounds.PlayGuiButton();
	}

	/// <summary>
	/// Unity's Destroy takes effect after the current update, so this method keeps running although
	/// the Canvas holding this component is among the objects destroyed. The grid is cleared before
	/// its object is removed, and the pools are reset last.
	/// </summary>
	public void ExitToMainMenuNow() {
		Game game = GameObject.Find("Game").GetComponent<Game>();
		PlacementGrid grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		grid.DoCLearAllSilent();
		// Unity object truthiness skips a null or already destroyed ragdoll; it is destroyed apart
		// from the Game object.
		if (game.GetRagdoll()) {
			Destroy(game.GetRagdoll().gameObject);
		}
		Destroy(GameObject.Find("Canvas"));
		Destroy(game.gameObject);
		Destroy(grid.gameObject);
		Destroy(GameObject.Find("FatalityManager"));
		Destroy(GameObject.Find("ZeroGEffect"));
		Destroy(GameObject.Find("ClearScreen"));
		Destroy(GameObject.Find("WeaponsHideManager"));
		Destroy(GameObject.Find("HideAnim"));
		Destroy(GameObject.Find("Managers"));
		Destroy(GameObject.Find("GameBackground"));
		Destroy(GameObject.Find("MaskManager"));
		Destroy(GameObject.Find("ScreenshotCamera"));
		GameMode.SetGameMode(GameMode.M_MAIN_MENU);
		PoolManager.instance.ResetAllPools();
	}

	public void SetLanguage(Dropdown _dropDown) {
		var _index = _dropDown.value;
		// The dropdown index is cast straight to Language, so the dropdown options must be in the
		// enum's order.
		Localization.currentLanguage = (Language)_index;
		UISounds.PlayGuiButton();
	}

	void UpdateText() {
		// Each label is the localized string for its key, upper-cased.
		m_playText.text = Localization.GetText("play", Localization.currentLanguage).ToUpper();
		m_optionsText.text = Localization.GetText("options", Localization.currentLanguage).ToUpper();
		m_exitText.text = Localization.GetText("exit_main_menu", Localization.currentLanguage).ToUpper();
		m_totalVolume.text = Localization.GetText("general_sound", Localization.currentLanguage).ToUpper();
		m_music.text = Localization.GetText("music_text", Localization.currentLanguage).ToUpper();
		m_sounds.text = Localization.GetText("sound_text", Localization.currentLanguage).ToUpper();
		m_language.text = Localization.GetText("t_language", Localization.currentLanguage).ToUpper();
		m_loadingText.text = Localization.GetText("loading_text", Localization.currentLanguage).ToUpper();
	}

	//Slider
	public void AllSoundLevel(float val) {
		// The val argument is replaced by the slider's own value. Changes while the panel is
		// closed are ignored, including any assignment UpdateSoundSettings makes before the flag
		// is set.
		if (m_isOptionOpen) {
			val = m_mainSoundSlider.value;
			SoundManager.SetMainVolume(val);
		}
	}

	/// <summary>
	/// Same rule as AllSoundLevel, applied to the music volume.
	/// </summary>
	public void MusicLEvel(float val) {
		if (m_isOptionOpen) {
			val = m_musicSlider.value;
			SoundManager.SetMusicVolume(val);
		}
	}

	/// <summary>
	/// Same rule as AllSoundLevel, applied to the effects volume.
	/// </summary>
	public void EffectsLevel(float val) {
		if (m_isOptionOpen) {
			val = m_sfxSlider.value;
			SoundManager.SetSFXVolume(val);
		}
	}

	/// <summary>
	/// The save panel replaces the doors while it is open; HideSaveRoomMenu brings the doors back.
	/// </summary>
	public void ShowSaveRoomMenu() {
		m_saveMenu.SetActive(true);
		m_doors.SetActive(false);
	}

	public void HideSaveRoomMenu() {
		m_saveMenu.SetActive(false);
		m_doors.SetActive(true);
	}

	/// <summary>
	/// The load panel replaces the doors in the same way; HideLoadRoomMenu restores them.
	/// </summary>
	public void ShowLoadRoomMenu() {
		m_loadMenu.SetActive(true);
		m_doors.SetActive(false);
	}

	public void HideLoadRoomMenu() {
		m_loadMenu.SetActive(false);
		m_doors.SetActive(true);
	}
}
