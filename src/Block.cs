/*
 * A placeable block that on start hides its four placement zones and its eye, registers the zones
 * with the grid, and disables the block button in the building GUI. Level 2 shows the eye. SetEvil
 * plays an evil animation that clears itself one second after the last call.
 */
using UnityEngine;

public class Block : BaseWeapon 
{
    private GameObject  m_leftZone;
    private GameObject  m_rightZone;
    private GameObject  m_topZone;
    private GameObject  m_bottomZone;
    
    private GameObject  m_eye;
    private GameObject  m_eyeLight;

    private Animator    m_anim;

    private const float MAX_EVIL_TIME = 1.0f;
    private float       m_evilTime;

    private bool        m_isEvil;

    protected override void Start()
    {
        m_leftZone   = transform.Find("left_placement").gameObject;
        m_rightZone  = transform.Find("right_placement").gameObject;
        m_topZone    = transform.Find("top_placement").gameObject;
        m_bottomZone = transform.Find("bottom_placement").gameObject;

        m_anim       = transform.Find("box").GetComponent<Animator>();
    
        m_eye      = transform.Find("box").Find("kub_eye_blue").gameObject;
        m_eyeLight = transform.Find("box").Find("Kub_Light").gameObject;

        m_eye.SetActive(false);
        m_eyeLight.SetActive(false);

        m_leftZone.SetActive(false);
        m_rightZone.SetActive(false);
        m_topZone.SetActive(false);
        m_bottomZone.SetActive(false);

        // The zone lookups come before base.Start, and m_grid is used only after it has run.
        base.Start();

        m_grid.SetBlockZones(gameObject, m_leftZone, m_rightZone, m_topZone, m_bottomZone);
        m_grid.SetOnblockObjectParentToBlock();

        GameObject.Find("Canvas").GetComponent <GUIManager>().GetBuildingGUI().DisableBlockButton();
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        switch(m_lvl)
        {
            case 1:
                break;
            case 2:
                m_eye.SetActive(true);
                m_eyeLight.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// These empty overrides replace the base play-mode and collider behavior with nothing.
    /// </summary>
    public override void PlayMode()
    {
        
    }

    public override void DisableCollider ()
    {
        
    }

    protected override void Update ()
    {
        if(m_isEvil)
        {
            m_evilTime += Time.deltaTime;
            if(m_evilTime > MAX_EVIL_TIME)
            {
                m_isEvil = false;
                m_anim.SetBool("evil", m_isEvil);   
            }
        }
    }

    protected virtual void FixedUpdate() 
    {
        
    }

    /// <summary>
    /// Each call restarts the one-second timer, so repeated calls keep the block evil; the animator
    /// flag is set only on the change from not evil to evil.
    /// </summary>
    public void SetEvil()
    {
        if(!m_isEvil)
        {
            m_anim.SetBool("evil", true);
        }

        m_isEvil  = true;
        m_evilTime = 0f;
    }
}
