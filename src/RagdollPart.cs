using UnityEngine;

/// <summary>
/// One limb of the ragdoll: its type, its health and the damage marks the skin switcher draws.
/// Health may go below zero; the part is dead from zero down.
/// </summary>
public class RagdollPart : MonoBehaviour
{
	/// <summary>
	/// Number of sprite steps a damage level runs through (0 = whole, 3 = torn apart).
	/// </summary>
	public const int MAX_DAMAGE_LVL = 3;

	[SerializeField]
	private int m_partType;

	[SerializeField]
	private float m_maxHealth = 100f;

	private float m_health;
	private bool m_inited = false;

	private Rigidbody2D m_rigidbody;
	private Ragdoll m_ragdoll;
	private bool m_inWater = false;
	private float m_shockTime = 0f;

	public int damageLvl;
	public int bulletDamageLvl;
	public int bladeDamageLvl;

	private void Awake()
	{
		Init();
	}

	private void Update()
	{
		if(m_shockTime > 0f)
		{
			m_shockTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Full health and no damage marks; called for every part when the ragdoll is set up.
	/// </summary>
	public void Init()
	{
		m_inited = true;
		m_health = m_maxHealth;
		damageLvl = 0;
		bulletDamageLvl = 0;
		bladeDamageLvl = 0;
		m_shockTime = 0f;
	}

	/// <summary>
	/// Takes the damage and returns it; the damage level follows the health left, the way the
	/// damage panel counts it (half health is level 1, none is level 3).
	/// </summary>
	public float DealDamage(float _damage)
	{
		if(!m_inited)
		{
			Init();
		}
		m_health -= _damage;
		int lvl = (int)(MAX_DAMAGE_LVL * (1f - m_health / m_maxHealth));
		damageLvl = Mathf.Min(MAX_DAMAGE_LVL, Mathf.Max(damageLvl, lvl));
		return _damage;
	}

	public void AddBulletMark()
	{
		bulletDamageLvl = Mathf.Min(MAX_DAMAGE_LVL, bulletDamageLvl + 1);
	}

	public void AddBladeMark()
	{
		bladeDamageLvl = Mathf.Min(MAX_DAMAGE_LVL, bladeDamageLvl + 1);
	}

	/// <summary>
	/// Sprites stay as they are while the shock lasts.
	/// </summary>
	public void Shock(float _time)
	{
		m_shockTime = Mathf.Max(m_shockTime, _time);
	}

	public int GetPartType()
	{
		return m_partType;
	}

	public float GetMaxHealth()
	{
		return m_maxHealth;
	}

	public float GetHealth()
	{
		if(!m_inited)
		{
			Init();
		}
		return m_health;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public Ragdoll GetRagdoll()
	{
		if(m_ragdoll == null)
		{
			m_ragdoll = GetComponentInParent<Ragdoll>();
		}
		return m_ragdoll;
	}

	public void SetImpuls(Vector2 _impulse)
	{
		if(rigidbody)
		{
			rigidbody.AddForce(_impulse, ForceMode2D.Impulse);
		}
	}

	/// <summary>
	/// Water puts out the fire on the ragdoll.
	/// </summary>
	public void EnterWater()
	{
		m_inWater = true;
		Ragdoll ragdoll = GetRagdoll();
		if(ragdoll)
		{
			ragdoll.PutOutFire();
		}
	}

	public void ExitWater()
	{
		m_inWater = false;
	}

	public bool inWater
	{
		get { return m_inWater; }
	}

	public bool isDead
	{
		get { return GetHealth() <= 0f; }
	}

	public bool inShock
	{
		get { return m_shockTime > 0f; }
	}

	/// <summary>
	/// The part's own body.
	/// </summary>
	public Rigidbody2D rigidbody
	{
		get
		{
			if(m_rigidbody == null)
			{
				m_rigidbody = GetComponent<Rigidbody2D>();
			}
			return m_rigidbody;
		}
	}
}
