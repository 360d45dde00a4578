using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A piranha of the water pool. It swims about the pool; while the pool has it attack, it swims to
/// the nearest live ragdoll part in the water and bites it every fishAttackDelay seconds, one ammo a
/// bite, until its ammo is gone.
/// </summary>
public class Fish : MonoBehaviour {

	// Bites left this round.
	public int ammo = 5;
	// Place of the fish in the pool's list.
	public int index;

	[SerializeField]
	private float m_speed = 3f;
	[SerializeField]
	private float m_biteDistance = 0.5f;

	// The pool is a square of this size, from its origin to the right and down.
	private const float POOL_SIZE = 3f;
	private const float POOL_BORDER = 0.3f;

	private int m_maxAmmo;
	private WaterPool m_pool;
	private bool m_attack = false;
	private bool m_onRagdoll = false;
	private float m_attackOffset = 0f;
	private Vector3 m_swimTarget;

	private SpriteRenderer[] m_renderers;
	private int[] m_baseOrders;

	private void Awake() {
		m_maxAmmo = ammo;
		m_renderers = GetComponentsInChildren<SpriteRenderer>();
		m_baseOrders = new int[m_renderers.Length];
		for(int i = 0; i < m_renderers.Length; i++) {
			m_baseOrders[i] = m_renderers[i].sortingOrder;
		}
	}

	private void Start() {
		// The pool parents the fish right after creating it.
		m_pool = transform.parent.GetComponent<WaterPool>();
		transform.localPosition = RandomPointInPool();
		m_swimTarget = RandomPointInPool();
	}

	private void Update() {
		if(m_pool == null) {
			return;
		}

		RagdollPart target = null;
		if(m_attack && ammo > 0) {
			target = FindTarget();
		}

		if(target) {
			SwimToPart(target);
		} else {
			LeaveRagdoll();
			SwimAbout();
		}
	}

	private RagdollPart FindTarget() {
		List<GameObject> parts = m_pool.arrRogdollPartOnWater;
		RagdollPart target = null;
		float distanceToTarget = 99999;

		for(int i = parts.Count - 1; i >= 0; i--) {
			RagdollPart part = parts[i] ? parts[i].GetComponent<RagdollPart>() : null;
			// Dead parts are done with: they go to the pool's black list until they leave the water.
			if(part == null || part.isDead) {
				if(parts[i] && m_pool.blackList.IndexOf(parts[i]) < 0) {
					m_pool.blackList.Add(parts[i]);
				}
				parts.RemoveAt(i);
				continue;
			}
			float d = Vector3.Distance(transform.position, part.GetPosition());
			if(d < distanceToTarget) {
				distanceToTarget = d;
				target = part;
			}
		}
		return target;
	}

	private void SwimToPart(RagdollPart _part) {
		Vector3 pos = _part.GetPosition();
		pos.z = transform.position.z;
		float d = Vector3.Distance(transform.position, pos);

		if(d > m_biteDistance) {
			transform.position = transform.position + (pos - transform.position) * Mathf.Min(1f, m_speed * Time.deltaTime / d);
			return;
		}

		if(!m_onRagdoll) {
			m_onRagdoll = true;
			m_pool.fishOnRagdoll++;
		}

		m_attackOffset -= Time.deltaTime;
		if(m_attackOffset <= 0) {
			m_attackOffset = m_pool.fishAttackDelay;
			ammo--;
			m_pool.AttackRagdoll(_part, d);
		}
	}

	private void SwimAbout() {
		Vector3 pos = transform.localPosition;
		float d = Vector3.Distance(pos, m_swimTarget);
		if(d < 0.05f) {
			m_swimTarget = RandomPointInPool();
			return;
		}
		transform.localPosition = pos + (m_swimTarget - pos) * Mathf.Min(1f, m_speed * 0.3f * Time.deltaTime / d);
	}

	private Vector3 RandomPointInPool() {
		return new Vector3(Random.Range(POOL_BORDER, POOL_SIZE - POOL_BORDER), -Random.Range(POOL_BORDER, POOL_SIZE - POOL_BORDER), 0);
	}

	private void LeaveRagdoll() {
		if(m_onRagdoll) {
			m_onRagdoll = false;
			m_pool.fishOnRagdoll--;
		}
	}

	public void Attack() {
		if(ammo > 0) {
			m_attack = true;
		}
	}

	public void StopAttack() {
		m_attack = false;
		if(m_pool != null) {
			LeaveRagdoll();
		}
	}

	/// <summary>
	/// Back to swimming about the pool.
	/// </summary>
	public void PlayMode() {
		StopAttack();
		m_swimTarget = RandomPointInPool();
	}

	/// <summary>
	/// Full ammo and a fresh place in the pool for the next round.
	/// </summary>
	public void Reset() {
		ammo = m_maxAmmo;
		m_attackOffset = 0f;
		StopAttack();
		transform.localPosition = RandomPointInPool();
	}

	public int GetMaxAmmo() {
		return m_maxAmmo;
	}

	/// <summary>
	/// Sorting of the fish's sprites: an empty layer name keeps their layer; the offset is added to
	/// their own order (or replaces it when _isOffset is false), so each fish draws over the last.
	/// </summary>
	public void SetRenderOffset(string _layer, int _order, bool _isOffset) {
		for(int i = 0; i < m_renderers.Length; i++) {
			if(_layer != "") {
				m_renderers[i].sortingLayerName = _layer;
			}
			m_renderers[i].sortingOrder = _isOffset ? m_baseOrders[i] + _order : _order;
		}
	}
}
