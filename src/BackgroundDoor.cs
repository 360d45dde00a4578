using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundDoor : MonoBehaviour
{
	Animator m_anim;
	bool m_ragdollCreated;
	RagdollNumber m_ragdollNumber;
	Game m_game;

	/// <summary>
	/// Static, so it keeps counting Start calls across instances and scene loads.
	/// </summary>
	static int COUNT = 0;

	// Use this for initialization
	void Start ()
	{
        COUNT++;
		m_anim = GetComponent<Animator>();
		// Fixed child path; renaming any object on it breaks Start.
		m_ragdollNumber = transform.Find("body").Find("GameObject (11)").Find("number").GetComponent<RagdollNumber>();
		m_ragdollNumber.UpdateLayer("Back", 4);
		m_game = GameObject.Find("Game").GetComponent<Game>();
	}

	public void PushRagdoll()
	{
	}
	
	public void Open()
	{
		// Fetched again so the trigger still works if Open runs before Start.
		m_anim = GetComponent<Animator>();
		m_anim.SetTrigger("need_open");

		m_ragdollNumber.UpdateNumber( m_game.GetRagdollNumber() );

		HelmetManager.instance.SetCurrentHelmet(true);
        UISounds.OpenRagdollDoor();
	}

	public void Close()
	{
		m_anim.SetTrigger("need_close");
		m_ragdollCreated = false;
        UISounds.CloseRagdollDoor();
	}

	public void StartGameNow()
	{
		GameObject.Find("Game").GetComponent<Game>().StartAllWeapons();
	}

	/// <summary>
	/// Sandbox always shows the button; otherwise it needs tutorial progress of at least
	/// READY_TO_LAUNCH_WEAPONS.
	/// </summary>
	public void ShowStartGameButton()
	{
		if (GameSave.GetTutorialProgress() >= TutorialState.READY_TO_LAUNCH_WEAPONS)
		{
			if (!GameMode.GetInSandbox())
			{
				GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().ShowStartGame();
			}
		}

		if (GameMode.GetInSandbox())
		{
            GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().ShowStartGame();
        }
    }

    public void CreateRagdoll()
	{
		// Only one ragdoll is created per opening; Close clears the flag.
		if (!m_ragdollCreated)
		{
			m_ragdollCreated = true;
			GameObject.Find("Game").GetComponent<Game>().CreateRagdoll();
		}
	}
}
