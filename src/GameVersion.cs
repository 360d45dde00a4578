using UnityEngine;
using UnityEngine.UI;
public class GameVersion : MonoBehaviour
{

	/// <summary>
	/// This is shown as text only and is unrelated to GameData.m_version.
	/// </summary>
	private const string GAME_VERSION = "1.1.0";
	Text m_version;
	// Use this for initialization
	void Start ()
	{
		m_version = GetComponent<Text>();
		m_version.text = GAME_VERSION;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
