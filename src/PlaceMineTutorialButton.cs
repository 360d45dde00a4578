using UnityEngine;

/// <summary>
/// Completes the second tutorial track at stage 1, both in the save and on screen.
/// </summary>
public class PlaceMineTutorialButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void ClickF()
	{
		GameSave.SetTutorialProgress(1);
		GameObject.Find("Canvas").GetComponent<GUIManager>().SetTutorialStage(1);
	}
}
