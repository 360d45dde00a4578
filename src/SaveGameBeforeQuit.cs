using UnityEngine;

public class SaveGameBeforeQuit : MonoBehaviour {

    Game m_game;
    
    // Use this for initialization
    void Start () {
        m_game = gameObject.GetComponent<Game>();
    }
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Needs a Game on the same GameObject. The count is saved under the countStarts key and
    /// flushed to disk at quit.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("countStarts", m_game.countStarts);
        PlayerPrefs.Save();
    }
}
