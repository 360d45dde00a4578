/*
 * On start, finds the object named Game and starts the game.
 */
using UnityEngine;

public class StartGameScript : MonoBehaviour
{
	private Game m_game;

	// Use this for initialization
	void Start ()
	{
		m_game = GameObject.Find("Game").GetComponent<Game>();
		m_game.StartGame();
	}
}
