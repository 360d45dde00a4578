using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ice gun: aims like a fire weapon and shoots ice bullets. The bullet carries the damage:
/// IceCollision calls DealDamage when it sticks into a ragdoll part.
/// </summary>
public class icegun : BaseWeapon {

	[Space(20)]
	public GameObject m_bullet;
	public float m_bulletSpeed = 15f;

	private GameObject m_shotPos;

	private List<GameObject> m_bullets = new List<GameObject>();

	protected override void Start() {
		m_weaponObj = transform.Find("gun").gameObject;
		m_shotPos = m_weaponObj.transform.Find("attack_pos").gameObject;
		base.Start();
	}

	public override void InitLevel(int lvl) {
		m_lvl = lvl;
		switch (m_lvl) {
			case 1:
				break;
			case 2:
				// Level 2 gives 1.5 times the bullets.
				m_maxAmmoMultipler = 1.5f;
				break;
		}
		m_grid.SetZonesVisible(true);
	}

	/// <summary>
	/// The shot only spends a bullet; damage and push are held back for the bullet's hit.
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
		FireBullet();
		ChangeState(S_AIM);
	}

	private void FireBullet() {
		Vector3 dir = m_lastAim;
		dir.z = 0;
		dir.Normalize();

		// Angle of the aim from the x axis, in degrees.
		float angle = Mathf.Acos(dir.x) * 180f / Mathf.PI;
		if(dir.y < 0) {
			angle = -angle;
		}

		GameObject bullet = Instantiate(m_bullet, m_shotPos.transform.position, new Quaternion());
		bullet.name = "ice";
		bullet.transform.eulerAngles = new Vector3(0, 0, angle);
		bullet.GetComponent<IceCollision>().SetGun(this);
		bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(dir.x, dir.y) * m_bulletSpeed;
		m_bullets.Add(bullet);
	}

	/// <summary>
	/// Called by an ice bullet stuck in a ragdoll part: deals the gun's damage and pushes the part
	/// away from the gun.
	/// </summary>
	public void DealDamage(RagdollPart _part) {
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
	/// Bullets still flying are removed on the return to building mode; stuck ones remove
	/// themselves (IceCollision).
	/// </summary>
	protected override void ResetForBuildingMode() {
		for(int i = 0; i < m_bullets.Count; i++) {
			if(m_bullets[i]) {
				Destroy(m_bullets[i]);
			}
		}
		m_bullets.Clear();
	}
}
