/*
 * A list button for one saved room file: it shows the file name and reports a click to
 * LoadRoomGUI. Init must run before Reset or OnClick.
 */
using UnityEngine.UI;
using UnityEngine;

public class RoomSelectButton : MonoBehaviour {

	Text m_text = null;
	Button m_button = null;
	string m_path = null;

	public void Init (string path) {
		m_button = GetComponent<Button>();
		m_path = path;
		m_text = transform.Find("text").GetComponent<Text>();
		// Shows the file name alone, e.g. "rooms/arena.dat" becomes "arena".
		m_text.text = System.IO.Path.GetFileNameWithoutExtension(m_path);
	}
	
	// Update is called once per frame
	void Update () {}

	public void Reset() {
		m_button.interactable = true;
		// Re-enables the button, and OnPointerExit(null) clears any leftover hover highlight.
		m_button.OnPointerExit(null);
	}

	public void OnClick() {
		GameObject.Find("LoadRoomGUI").GetComponent<LoadRoomGUI>().SelectRoom(m_path, m_text.text);
		// The disabled button marks this room as the current choice until Reset is called.
		m_button.interactable = false;
	}
}
