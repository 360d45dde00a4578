/*
 * Switches the background between its normal and black scenes and opens or closes its door. Start
 * finds the child objects by name and keeps the background alive across scene loads.
 */
using UnityEngine;

public class GameBackground : MonoBehaviour {

    private GameObject m_black;
    private GameObject m_normal;
    private SpriteRenderer m_bg;
    private BackgroundDoor m_door;
    private GameObject m_countStarts;
	// Use this for initialization
	void Start () {
        m_normal = transform.Find("scene").gameObject;
        m_black = transform.Find("black_scene").gameObject;

        m_door = transform.Find("door").Find("holder").Find("border").GetComponent<BackgroundDoor>();

        m_bg = transform.Find("scene").GetComponent<SpriteRenderer>();

        DontDestroyOnLoad(this);

        m_countStarts = transform.Find("countStarts").gameObject;

        ShowNormal();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ShowBlack()
    {
        m_black.SetActive(true);
        m_normal.SetActive(false);
        // The starts counter is shown or hidden only without the full version; with it, its state
        // is left as it is.
        if(m_countStarts!=null && !IAPManager.HasFullVersion())
        {
            m_countStarts.SetActive(false);
        }
    }

    public void ShowNormal()
    {
        m_black.SetActive(false);
        m_normal.SetActive(true);
        if (m_countStarts != null && !IAPManager.HasFullVersion())
        {
            m_countStarts.SetActive(true);
        }
    }

    public void OpenDoors()
    {
        m_door.Open();
    }
    public void CloseDoors()
    {
        m_door.Close();
    }

    public void PutOnBot()
    {

    }
}
