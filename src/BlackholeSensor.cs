/*
 * Forwards bodies that enter and leave the black hole's trigger to Blackhole, which must be set
 * through Init before any contact.
 */
using UnityEngine;

public class BlackholeSensor : MonoBehaviour 
{
    private Blackhole m_blackhole;

    private bool m_turnOn = true; 

    public void Init(Blackhole blackhole)
    {
        m_blackhole = blackhole;
    }

    void Update () {
    
    }

    void OnTriggerEnter2D(Collider2D _collision)
    {
        // The flag is reset on each contact, so bullets and dead ragdoll parts are added without
        // being able to start an attack.
        m_turnOn = true;

        string _tag = _collision.gameObject.tag;

        if(_tag == "bullet")
        {
            m_turnOn = false;
        }

        if(_tag == "Player")
        {
            if(_collision.gameObject.GetComponent<RagdollPart>().isDead)
            {
                m_turnOn = false;
            }
            else
            {
                // A living ragdoll part marks the ragdoll as in the black hole; StopSuck clears
                // the mark.
                Ragdoll ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
                if(ragdoll)
                {
                    ragdoll.SetInBlackhole(true);
                }
            }
        }

        if(CheckTag(_tag))
        {
            m_blackhole.AddRigidBody(_collision.gameObject.GetComponent <Rigidbody2D>(), m_turnOn);
        }
    }

    void OnTriggerExit2D(Collider2D _collision)
    {
        if(CheckTag(_collision.gameObject.tag))
        {
            m_blackhole.RemoveRigidBody(_collision.gameObject.GetComponent <Rigidbody2D>());
        }
    }

    /// <summary>
    /// Only the Player and bullet tags are forwarded; every other tag is ignored on both enter and
    /// exit.
    /// </summary>
    private bool CheckTag(string tag)
    {
        if(tag == "Player" || tag == "bullet")
            return true;

        return false;
    }
}
