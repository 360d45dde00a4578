using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	// Use this for initialization

	private void Awake()
	{
		// Set in Awake so the object persists through the next scene load.
		DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
