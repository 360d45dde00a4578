/*
 * Holds a projectile's stats and a flag that tells teleports to ignore it for a short while. The
 * flag starts true and clears 0.3 s after the object starts updating; SetIgnoreTeleport(true)
 * restarts that window.
 */
using UnityEngine;

public class BulletStat : MonoBehaviour 
{
    public string           m_name          = "default";
    public bool             m_isActive      = true;
    public int              m_damage;
               
    public float            m_impulse;

    public enum BulletType
    {
        NONE                = -1,
        POISON              = 31,
        BOLT                = 15,
        /// <summary>
        /// BOLT and ROCKET share the value 15, so the two compare equal.
        /// </summary>
        ROCKET              = 15,
        SURICKEN            = 24,
        GRANATOMET          = 30,
        TELEPORT            = 8
    }

    public BulletType       m_type          = BulletType.NONE;

    private bool            m_ignoreTeleport = true;
    
    private bool            m_needResetTeleport = true;
    private float           m_maxDelay          = 0.3f;
    private float           m_currDelay;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	    if(m_needResetTeleport)
        {
            m_currDelay += Time.deltaTime;

            if(m_currDelay > m_maxDelay)
            {
                m_needResetTeleport = false;
                m_ignoreTeleport = false;
            }
        }
	}

    public void SetIgnoreTeleport(bool flag)
    {
        // Setting false clears the flag at once but does not stop a timer that is already running.
        m_ignoreTeleport = flag;

        if(m_ignoreTeleport)
        {
            m_needResetTeleport = true;
            m_currDelay         = 0.0f;
        }
    }

    public bool GetIgnoreTeleport()
    {
        return m_ignoreTeleport;
    }
}
