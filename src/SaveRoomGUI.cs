/*
 * Panel for saving the current room under a typed name. Start caches its labels and localizes
 * them, and they are refreshed whenever the language changes while the panel is enabled. SaveRoom
 * stores the grid's objects and a screenshot under the same name, closes this panel and the pause
 * menu, and clears the input.
 */
using UnityEngine.UI;
using UnityEngine;

public class SaveRoomGUI : MonoBehaviour {
	Text m_roomName = null;
	InputField m_input;
	Text m_tSaveRoom = null;
	Text m_tSave = null;
	Text m_tBack = null;

	// Use this for initialization
	void Start () {
		// The room name is read from the input field's child Text, which is the text the input
		// currently displays.
		m_roomName = transform.Find("room_info").Find("room_name").Find("text").GetComponent<Text>();
		m_input = transform.Find("room_info").Find("room_name").GetComponent<InputField>();
		m_tSaveRoom = transform.Find("caption").GetComponent<Text>();
		m_tSave = transform.Find("room_info").Find("save").Find("Text").GetComponent<Text>();
		m_tBack = transform.Find("back").Find("Text").GetComponent<Text>();
		UpdateText();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SaveRoom() {
		Debug.Log("Saving room: " + m_roomName.text);
		PlacementGrid grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		// The same typed name keys both the room data and its screenshot.
		GameSave.SaveRoom(m_roomName.text, grid.GetObjects());
		GameObject.Find("ScreenshotCamera").GetComponent<ScreenshotCamera>().SaveScreenshot(m_roomName.text);
		PauseMenu menu = GameObject.Find("Canvas").GetComponent<PauseMenu>();
		// The doors are reactivated first, so Hide's open trigger reaches the active doors
		// animator and the game resumes.
		menu.HideSaveRoomMenu();
		menu.Hide();
		// Clearing the input leaves the field empty for the next save.
		m_input.text = string.Empty;
	}
	public void OnEnable() {
		Localization.Instance.OnChangeLang += UpdateText;
	}
	
	public void OnDisable() {
		Localization.Instance.OnChangeLang -= UpdateText;
	}
	
	void UpdateText() {
		m_tSaveRoom.text = Localization.GetText("save_room", Localization.currentLanguage).ToUpper();
		m_tSave.text = Localization.GetText("t_save", Localization.currentLanguage).ToUpper();
		m_tBack.text = Localization.GetText("t_back", Localization.currentLanguage).ToUpper();
	}
}
