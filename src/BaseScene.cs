using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseScene : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Additive load keeps this scene's objects alive beside the main menu.
		SceneManager.LoadScene("main_menu", LoadSceneMode.Additive);
		
	}
}
