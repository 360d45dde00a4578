using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Crossbow: aims like a fire weapon and shoots a bolt along its aim. The bolt carries the damage:
/// BoltCollision calls DeadDamage when it sticks into a ragdoll part.
/// </summary>
public class Crossbow : BaseWeapon {

	[Space(20)]
	public GameObject m_bolt;
	public float m_boltSpeed = 20f;

	private GameObject m_shotPos;

	private List<GameObject> m_bolts = new List<GameObject>();

	protected override void Start() {
		m_weaponObj = transform.Find(GetWeaponPartName()).gameObject;
		m_shotPos = m_weaponObj.transform.Find("attack_pos").gameObject;
		base.Start();
	}

	public override void InitLevel(int lvl) {
		m_lvl = lvl;
		switch (m_lvl) {
			case 1:
				break;
			case 2:
				// Level 2 gives 1.5 times the bolts.
				m_maxAmmoMultipler = 1.5f;
				break;
		}
		m_grid.SetZonesVisible(true);
	}

	/// <summary>
	/// The shot only spends a bolt; damage and push are held back for the bolt's hit.
	/// </summary>
	protected override void Attack(RagdollPart _part, float distance) {
		float damage = m_damage;
		float impulse = m_impulse;
		m_damage = 0;
		m_impulse = 0;
		Shot(_part, distance);
		m_damage = damage;
		m_impulse = impulse;
	}

	protected override void OnShot(RagdollPart _part, float distance) {
		FireBolt();
		// No shot animation to wait for: the crossbow charges the next bolt at once.
		ChangeState(S_AIM);
	}

	private void FireBolt() {
		Vector3 dir = m_lastAim;
		dir.z = 0;
		dir.Normalize();

		// Angle of the aim from the x axis, in degrees.
		float angle = Mathf.Acos(dir.x) * 180f / Mathf.PI;
		if(dir.y < 0) {
			angle = -angle;
		}

		GameObject bolt = Instantiate(m_bolt, m_shotPos.transform.position, new Quaternion());
		bolt.transform.eulerAngles = new Vector3(0, 0, angle);
		InitBolt(bolt);
		bolt.GetComponent<Rigidbody2D>().velocity = new Vector2(dir.x, dir.y) * m_boltSpeed;
		m_bolts.Add(bolt);
	}

	protected virtual string GetWeaponPartName() {
		return "crossbow";
	}

	protected virtual void InitBolt(GameObject _bolt) {
		_bolt.name = "bolt";
		_bolt.GetComponent<BoltCollision>().SetCrossbow(this);
	}

	/// <summary>
	/// Called by a bolt stuck in a ragdoll part: deals the crossbow's damage and pushes the part
	/// away from the crossbow.
	/// </summary>
	public void DeadDamage(RagdollPart _part) {
		if(_part == null || _part.isDead || m_ragdoll == null) {
			return;
		}

		Vector2 impact = new Vector2(_part.GetPosition().x - _centerTransform.position.x, _part.GetPosition().y - _centerTransform.position.y);
		impact.Normalize();
		impact = impact * m_impulse;
		if(Mathf.Abs(m_impulse) > 0f) {
			_part.SetImpuls(impact);
		}

		if(m_damage > 0) {
			m_ragdoll.DealDamage(_part.GetPartType(), m_damage, m_gridElement.GetWeaponType(), impact, false, gameObject);
		}
	}

	/// <summary>
	/// Bolts left in walls and in the ragdoll are removed on the return to building mode.
	/// </summary>
	protected override void ResetForBuildingMode() {
		for(int i = 0; i < m_bolts.Count; i++) {
			if(m_bolts[i]) {
				Destroy(m_bolts[i]);
			}
		}
		m_bolts.Clear();
	}
}
