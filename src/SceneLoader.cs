using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Additive, so the building scene loads alongside the current one.
		SceneManager.LoadScene("building_scene",LoadSceneMode.Additive);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
