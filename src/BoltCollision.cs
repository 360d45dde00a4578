/*
 * Handles a crossbow bolt's impact and its two trails. On hitting a wall or a ragdoll part, the
 * bolt loses its rigidbody and box colliders, turns off its trail, is registered as a hit with
 * CrossbowBoltManager, and plays a sound. A ragdoll hit also sticks the bolt to the part and has
 * the crossbow, set through SetCrossbow, deal damage. CopyTrail swaps which trail follows the bolt
 * and leaves the other behind to shrink.
 */
using UnityEngine;
using System.Collections;

public class BoltCollision : MonoBehaviour {
    private bool m_ignoreTeleport = false;
    private CrossbowBoltManager m_boltManager;
    private bool m_needTrailOn = false;
    private float m_trailOffset = 0.2f;
    private Crossbow m_crossbow;

    
	private TrailRenderer m_trail0;
	private TrailRenderer m_trail1;

	private AudioSource    _audioSource;

	void Awake () {
		m_boltManager = GameObject.Find("Managers").GetComponent <CrossbowBoltManager>();
		m_trail0 =  gameObject.transform.Find("arrow_trail0").gameObject.GetComponent <TrailRenderer>();
		m_trail1 =  gameObject.transform.Find("arrow_trail1").gameObject.GetComponent <TrailRenderer>();
		m_trail1.gameObject.SetActive(false);
		_audioSource = gameObject.GetComponent<AudioSource>();
	}

	void Update () {
        if(m_needTrailOn)
        {
            // Counts down the delay, which starts at 0.2 s, before the trail is shown again.
            m_trailOffset -= Time.deltaTime;
            if(m_trailOffset <= 0.0f)
            {
                m_needTrailOn = false;
                TrailOn(true);
            }
        }
	}

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if(_collision.gameObject.tag == "walls")
        {
            Destroy(gameObject.GetComponent <Rigidbody2D>());
            BoxCollider2D[] colliders = gameObject.GetComponents <BoxCollider2D>();

            for(int i=0;i<colliders.Length;i++)
                Destroy(colliders[i]);

            colliders = null;       

            TrailOn(false);
            m_boltManager.AddAsHit(gameObject, false);
            // Passes the negated relative velocity of the collision to the manager.
            m_boltManager.ResetAngle(gameObject, -_collision.relativeVelocity);

			SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.CROSSBOW_HIT_WALL, 1f, true);
        }

        if(_collision.gameObject.tag == "Player")
        {
            // Parenting to the hit part makes the bolt move with the ragdoll once its own physics
            // is removed.
            gameObject.transform.parent = _collision.gameObject.transform;

            Destroy(gameObject.GetComponent <Rigidbody2D>());
            
            BoxCollider2D[] colliders = gameObject.GetComponents <BoxCollider2D>();
            for(int i=0;i<colliders.Length;i++)
                Destroy(colliders[i]);
            
            colliders = null;       

            TrailOn(false);

            m_boltManager.AddAsHit(gameObject, true);
            m_crossbow.DeadDamage(_collision.gameObject.GetComponent <RagdollPart>());

			SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.CROSSBOW_HIT_RAGDOLL, 1f, true);
        }
    }

    /// <summary>
    /// Setting true hides the trail and schedules Update to show it again after the delay; setting
    /// false changes only the flag.
    /// </summary>
    public bool ignogeTeleport
    {
        get
        {
            return m_ignoreTeleport;
        }
        set
        {
            m_ignoreTeleport = value;
            if(m_ignoreTeleport)
            {
                TrailOn(false);
                m_needTrailOn = true;
            }
        }
    }

    public void   SetCrossbow(Crossbow _crossbow)
    {
        m_crossbow = _crossbow;
    }

    /// <summary>
    /// Acts on whichever trail is currently parented to the bolt.
    /// </summary>
    private void TrailOn(bool _val)
    {
		(m_trail0.transform.parent == transform ? m_trail0 : m_trail1).enabled = _val;
    }

	/// <summary>
	/// The trail parented to the bolt is released into the world, the other reattaches at local
	/// (-1, 0, 0) with a 1 s time, and the released one shrinks through HideTrail.
	/// </summary>
	public void CopyTrail(){
		if (m_trail0.transform.parent == null) {
			m_trail1.transform.parent = null;
			m_trail0.transform.parent = gameObject.transform;
			m_trail0.transform.localPosition = new Vector3 (-1f, 0, 0);
			m_trail0.time = 1f;
			StartCoroutine (HideTrail (m_trail1));
			if(!m_trail1.gameObject.activeSelf)
				m_trail1.gameObject.SetActive (true);
		} else {
			m_trail0.transform.parent = null;
			m_trail1.transform.parent = gameObject.transform;
			m_trail1.transform.localPosition = new Vector3 (-1f, 0, 0);
			StartCoroutine (HideTrail (m_trail0));
			m_trail1.time = 1f;
			if(!m_trail1.gameObject.activeSelf)
				m_trail1.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Cuts the trail's time by 0.1 per frame and stops once it falls below 0.5.
	/// </summary>
	private IEnumerator HideTrail(TrailRenderer _trail){
		while (_trail.time >= 0.5f) {
			_trail.time -= 0.1f;
			yield return null;
		}
	}
}
