using UnityEngine;

public class Cartoon : MonoBehaviour
{
	public GameObject m_cartoonHitBlockPrefab;
	bool m_canSkip = false;
	GameObject m_hitBlock;

	// Use this for initialization
	void Start ()
	{
		// Without the save flag, skipping stays off until CanBeSkipedNow is called.
		if ( GameSave.CanSkipCartoon() )
		{
			m_canSkip = true;
		}
		// Parented to Canvas rather than to this object, so End must destroy it separately.
		m_hitBlock = Instantiate(m_cartoonHitBlockPrefab, GameObject.Find("Canvas").transform);
		transform.localPosition = new Vector3(0, 0, 3f);
	}

    // Update is called once per frame
    void Update()
    {
        // Once skipping is allowed, any left click ends the cartoon.
        if( m_canSkip && Input.GetMouseButtonDown(0) )
        {
            End();
        }
    }

    public void Sound_1()
    {
        UISounds.Cartoon_1();
    }

    public void Sound_2()
    {
        UISounds.Cartoon_2();
    }

    public void Sound_3()
    {
        UISounds.Cartoon_3();
    }

    public void Sound_4()
    {
        UISounds.Cartoon_4();
    }

    public void Sound_5()
    {
        UISounds.Cartoon_5();
    }

    public void Sound_6()
    {
        UISounds.Cartoon_6();
    }

    public void Sound_7()
    {
        UISounds.Cartoon_7();
    }

    public void End()
	{
        // Menu music restarts only if skipping was enabled when End runs.
        if (!m_canSkip)
        {
        }
        else
        {
            MusicController.PlayMenuMusic();
        }

        UISounds.RemoveCartoonAudioSource();

        Destroy(m_hitBlock);
		Destroy(gameObject);
	}

	public void CanBeSkipedNow()
	{
		m_canSkip = true;
	}
}
