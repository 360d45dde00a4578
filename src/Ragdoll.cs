using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The crash-test dummy: keeps its parts and their health, takes the weapons' damage by part and
/// weapon type, sums it, and tracks the states the weapons ask about (fire, ice, spikes, poison,
/// black hole). It waits behind the door, still, until Drop.
/// </summary>
public class Ragdoll : MonoBehaviour
{
	const float FIRE_TIME = 3f;
	const float FROZEN_TIME = 3f;
	const float SPIKES_TIME = 1f;
	const float DEATH_RAY_TIME = 0.2f;
	const float SHOCK_TIME = 0.5f;
	const float POISON_TIME = 3f;
	const float POISON_TICK = 0.5f;
	const float POISON_DAMAGE = 5f;
	/// <summary>
	/// Each ReduceZeroG call gives back this part of the normal gravity.
	/// </summary>
	const float ZERO_G_STEP = 0.25f;

	public bool isInAcidInFatality = false;
	public bool isOnHook = false;
	public bool isOnStake = false;
	public bool isOnRocket = false;
	public GameObject rocket = null;

	private List<RagdollPart> m_parts;
	private RagdollPart m_mainBody;
	private RagdollPart m_head;

	private float m_totalDamage = 0f;
	private int m_id = 0;
	private bool m_dropped = false;
	private bool m_helmetBroken = false;
	private float m_gravity = 1f;

	private float m_fireTime = 0f;
	private float m_frozenTime = 0f;
	private float m_spikesTime = 0f;
	private float m_deathRayTime = 0f;
	private float m_poisonTime = 0f;
	private float m_poisonTick = 0f;
	private bool m_inBlackhole = false;

	private void Awake()
	{
		CollectParts();
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		m_fireTime -= dt;
		m_frozenTime -= dt;
		m_spikesTime -= dt;
		m_deathRayTime -= dt;

		// Poison eats at the body in ticks while it lasts.
		if(m_poisonTime > 0f)
		{
			m_poisonTime -= dt;
			m_poisonTick -= dt;
			if(m_poisonTick <= 0f)
			{
				m_poisonTick = POISON_TICK;
				DealDamage((int)RagdollParts.BODY, POISON_DAMAGE, PlacementGrid.ACID, Vector2.zero, false, null);
			}
		}
	}

	private void CollectParts()
	{
		m_parts = new List<RagdollPart>(GetComponentsInChildren<RagdollPart>());
		m_mainBody = GetPartByType((int)RagdollParts.BODY);
		m_head = GetPartByType((int)RagdollParts.HEAD);
	}

	/// <summary>
	/// Called by Game right after the ragdoll is created behind the door: full health, no damage,
	/// no states, and every body held still until Drop.
	/// </summary>
	public void Init()
	{
		CollectParts();
		m_totalDamage = 0f;
		m_dropped = false;
		m_helmetBroken = false;
		m_gravity = 1f;
		m_fireTime = m_frozenTime = m_spikesTime = m_deathRayTime = m_poisonTime = 0f;
		m_inBlackhole = false;
		isInAcidInFatality = isOnHook = isOnStake = isOnRocket = false;
		rocket = null;

		for(int i = 0; i < m_parts.Count; i++)
		{
			m_parts[i].Init();
			Rigidbody2D body = m_parts[i].rigidbody;
			if(body)
			{
				body.isKinematic = true;
				body.velocity = Vector2.zero;
				body.angularVelocity = 0f;
			}
		}
	}

	/// <summary>
	/// The round starts: the bodies are let go and fall into the room.
	/// </summary>
	public void Drop()
	{
		m_dropped = true;
		for(int i = 0; i < m_parts.Count; i++)
		{
			Rigidbody2D body = m_parts[i].rigidbody;
			if(body)
			{
				body.isKinematic = false;
				body.gravityScale = m_gravity;
			}
		}
	}

	/// <summary>
	/// The number painted on the ragdoll's body.
	/// </summary>
	public void SetId(int _id)
	{
		m_id = _id;
		RagdollNumber number = GetComponentInChildren<RagdollNumber>();
		if(number)
		{
			number.UpdateNumber(m_id);
		}
	}

	/// <summary>
	/// Weightless: gravity is switched off for every part.
	/// </summary>
	public void ZeroG()
	{
		m_gravity = 0f;
		ApplyGravity();
	}

	/// <summary>
	/// Gives back ZERO_G_STEP of the normal gravity, up to full gravity.
	/// </summary>
	public void ReduceZeroG()
	{
		m_gravity = Mathf.Min(1f, m_gravity + ZERO_G_STEP);
		ApplyGravity();
	}

	private void ApplyGravity()
	{
		if(!m_dropped)
		{
			return;
		}
		for(int i = 0; i < m_parts.Count; i++)
		{
			Rigidbody2D body = m_parts[i].rigidbody;
			if(body)
			{
				body.gravityScale = m_gravity;
			}
		}
	}

	/// <summary>
	/// Deals the damage to the part of that type and returns what was dealt (0 when the ragdoll
	/// has no such part). The weapon has already pushed the part with the impulse. The damage
	/// number shows unless _silent is set. Dead parts still take damage, so the total keeps
	/// growing.
	/// </summary>
	public float DealDamage(int _partType, float _damage, int _weaponType, Vector2 _impulse, bool _silent, GameObject _source)
	{
		RagdollPart part = GetPartByType(_partType);
		if(part == null || _damage <= 0f)
		{
			return 0f;
		}

		float dealt = part.DealDamage(_damage);
		m_totalDamage += dealt;

		switch(_weaponType)
		{
			case PlacementGrid.MINIGUN:
			case PlacementGrid.GUN:
			case PlacementGrid.SHOTGUN:
			case PlacementGrid.CROSSBOW:
				part.AddBulletMark();
				break;
			case PlacementGrid.AXE:
			case PlacementGrid.SAW:
			case PlacementGrid.SAWGUN:
			case PlacementGrid.THUMBTACK:
				part.AddBladeMark();
				break;
			case PlacementGrid.SPICKE:
				part.AddBladeMark();
				m_spikesTime = SPIKES_TIME;
				break;
			case PlacementGrid.HOOK:
				part.AddBladeMark();
				isOnHook = true;
				break;
			case PlacementGrid.STAKE:
				part.AddBladeMark();
				isOnStake = true;
				break;
			case PlacementGrid.FIREGUN:
			case PlacementGrid.PERIODIC_FIRE:
				// A part under water does not catch fire, and fire thaws the ice.
				if(!part.inWater)
				{
					m_fireTime = FIRE_TIME;
					m_frozenTime = 0f;
				}
				break;
			case PlacementGrid.ICEGUN:
			case PlacementGrid.PERIODIC_ICE:
				m_frozenTime = FROZEN_TIME;
				m_fireTime = 0f;
				break;
			case PlacementGrid.LIGHTNING:
			case PlacementGrid.PERIODIC_SHOCK:
				part.Shock(SHOCK_TIME);
				break;
			case PlacementGrid.DEATHRAY:
				m_deathRayTime = DEATH_RAY_TIME;
				break;
			case PlacementGrid.PERIODIC_ACID:
				PutOnPoison(part.GetPosition(), 0f);
				break;
		}

		// The helmet flies off once the head is down to half its health.
		if(part == m_head && !m_helmetBroken && part.GetHealth() <= part.GetMaxHealth() / 2f)
		{
			m_helmetBroken = true;
			if(HelmetManager.instance != null)
			{
				HelmetManager.instance.BreakHelmet();
			}
		}

		if(!_silent && Game.instance != null && Game.instance.damagesManager != null)
		{
			Game.instance.damagesManager.AddDamage(part.GetPosition(), dealt);
		}
		return dealt;
	}

	/// <summary>
	/// Poison at _pos (a burst bug, acid on a wall): when a part is within _radius of it, the
	/// ragdoll is poisoned for POISON_TIME seconds and the poison eats at the body meanwhile.
	/// </summary>
	public void PutOnPoison(Vector3 _pos, float _radius)
	{
		for(int i = 0; i < m_parts.Count; i++)
		{
			if(Vector2.Distance(m_parts[i].GetPosition(), _pos) <= _radius)
			{
				if(m_poisonTime <= 0f)
				{
					m_poisonTick = POISON_TICK;
				}
				m_poisonTime = POISON_TIME;
				return;
			}
		}
	}

	public void PutOutFire()
	{
		m_fireTime = 0f;
	}

	public void SetInBlackhole(bool _val)
	{
		m_inBlackhole = _val;
	}

	/// <summary>
	/// Dead once the head or the body is.
	/// </summary>
	public bool isDead()
	{
		return (m_head != null && m_head.isDead) || (m_mainBody != null && m_mainBody.isDead);
	}

	public bool isDropped
	{
		get { return m_dropped; }
	}

	public bool isInDeathRay
	{
		get { return m_deathRayTime > 0f; }
	}

	public bool IsFrozen()
	{
		return m_frozenTime > 0f;
	}

	public bool IsOnFire()
	{
		return m_fireTime > 0f;
	}

	public bool IsOnSpikes()
	{
		return m_spikesTime > 0f;
	}

	public bool IsInPoison()
	{
		return m_poisonTime > 0f;
	}

	public bool IsInBlackhole()
	{
		return m_inBlackhole;
	}

	public RagdollPart mainBody
	{
		get { return m_mainBody; }
	}

	public Vector3 GetPos()
	{
		if(m_mainBody != null)
		{
			return m_mainBody.GetPosition();
		}
		return transform.position;
	}

	public List<RagdollPart> GetPartsOfRagdoll()
	{
		return m_parts;
	}

	public RagdollPart GetPartByType(int _type)
	{
		for(int i = 0; i < m_parts.Count; i++)
		{
			if(m_parts[i].GetPartType() == _type)
			{
				return m_parts[i];
			}
		}
		return null;
	}

	public RagdollPart GetPartByType(BODY_PART _part)
	{
		return GetPartByType((int)_part);
	}

	public float GetTotalDamage()
	{
		return m_totalDamage;
	}

	/// <summary>
	/// The sum of every part's max health; the damage record is paid as a share of it.
	/// </summary>
	public float GetTotalMaxHealth()
	{
		float total = 0f;
		for(int i = 0; i < m_parts.Count; i++)
		{
			total += m_parts[i].GetMaxHealth();
		}
		return total;
	}

	private float MaxHealth(RagdollParts _type)
	{
		RagdollPart part = GetPartByType((int)_type);
		return part != null ? part.GetMaxHealth() : 0f;
	}

	private float CurrHealth(RagdollParts _type)
	{
		RagdollPart part = GetPartByType((int)_type);
		return part != null ? part.GetHealth() : 0f;
	}

	public float GetBodyMaxHealth() { return MaxHealth(RagdollParts.BODY); }
	public float GetHeadMaxHealth() { return MaxHealth(RagdollParts.HEAD); }
	public float GetLHand0MaxHealth() { return MaxHealth(RagdollParts.L_HAND_0); }
	public float GetLHand1MaxHealth() { return MaxHealth(RagdollParts.L_HAND_1); }
	public float GetRHand0MaxHealth() { return MaxHealth(RagdollParts.R_HAND_0); }
	public float GetRHand1MaxHealth() { return MaxHealth(RagdollParts.R_HAND_1); }
	public float GetLLeg0MaxHealth() { return MaxHealth(RagdollParts.L_LEG_0); }
	public float GetLLeg1MaxHealth() { return MaxHealth(RagdollParts.L_LEG_1); }
	public float GetRLeg0MaxHealth() { return MaxHealth(RagdollParts.R_LEG_0); }
	public float GetRLeg1MaxHealth() { return MaxHealth(RagdollParts.R_LEG_1); }

	public float GetCurrBodyHealth() { return CurrHealth(RagdollParts.BODY); }
	public float GetCurrHeadHealth() { return CurrHealth(RagdollParts.HEAD); }
	public float GetCurrLHand0Health() { return CurrHealth(RagdollParts.L_HAND_0); }
	public float GetCurrLHand1Health() { return CurrHealth(RagdollParts.L_HAND_1); }
	public float GetCurrRHand0Health() { return CurrHealth(RagdollParts.R_HAND_0); }
	public float GetCurrRHand1Health() { return CurrHealth(RagdollParts.R_HAND_1); }
	public float GetCurrLLeg0Health() { return CurrHealth(RagdollParts.L_LEG_0); }
	public float GetCurrLLeg1Health() { return CurrHealth(RagdollParts.L_LEG_1); }
	public float GetCurrRLeg0Health() { return CurrHealth(RagdollParts.R_LEG_0); }
	public float GetCurrRLeg1Health() { return CurrHealth(RagdollParts.R_LEG_1); }
}
