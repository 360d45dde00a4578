using UnityEngine;

/// <summary>
/// Spinning axe in the centre of the room. In play mode the axe turns at m_rotationSpeed degrees a
/// second (its sign is the direction, flipped by ChangeDirrection) and, when charged, hits the
/// nearest live part within m_attackRadius of its blade.
/// </summary>
public class AxeHolder : BaseWeapon {

	private Transform m_blade;
	private Animator m_dirrectionArrowAnim;
	private SpriteRenderer m_dirrectionSprite;

	protected override void Start() {
		m_weaponObj = transform.Find("axe").gameObject;
		m_blade = m_weaponObj.transform.Find("blade");
		m_dirrectionSprite = transform.Find("rotation_direction").GetComponent<SpriteRenderer>();
		m_dirrectionArrowAnim = transform.Find("rotation_direction").GetComponent<Animator>();
		base.Start();
		// The axe does not aim; it spins and hits what its blade passes.
		m_needFollowRagdollParts = false;
		// The direction may come from a loaded room, so the arrow is set from the current speed.
		UpdateDirrectionArrow();
	}

	public override void InitLevel(int lvl) {
		m_lvl = lvl;
		switch (m_lvl) {
			case 1:
				break;
			case 2:
				m_maxAmmoMultipler = 1.5f;
				break;
		}
		m_grid.SetZonesVisible(true);
	}

	protected override void FixedUpdate() {
		base.FixedUpdate();

		if(m_state == S_AIM || m_state == S_SHOT || m_state == S_SHOT_ANIM) {
			m_weaponObj.transform.eulerAngles = new Vector3(0, 0,
				m_weaponObj.transform.eulerAngles.z + m_rotationSpeed * Time.fixedDeltaTime * p_game.m_timeSpeed);
		}

		if(m_state == S_SHOT && m_ammo > 0) {
			HitByBlade();
		}
	}

	private void HitByBlade() {
		RagdollPart target = null;
		float distanceToTarget = m_attackRadius;

		for(int i = 0; i < m_ragdollParts.Count; i++) {
			RagdollPart part = m_ragdollParts[i];
			if(part.isDead) {
				continue;
			}
			float d = Vector2.Distance(m_blade.position, part.GetPosition());
			if(d < distanceToTarget) {
				distanceToTarget = d;
				target = part;
			}
		}

		if(target) {
			Attack(target, distanceToTarget);
			// Charges again for the next hit.
			ChangeState(S_AIM);
		}
	}

	/// <summary>
	/// The axe starts charged, so its first pass through a part hits.
	/// </summary>
	public override void InitAxeDelay() {
		SetDelay(m_attackDelay);
	}

	protected override void ResetForPlayMode() {
		m_dirrectionSprite.enabled = false;
	}

	protected override void ResetForBuildingMode() {
		m_dirrectionSprite.enabled = true;
	}

	public void ChangeDirrection() {
		m_rotationSpeed *= -1;
		UpdateDirrectionArrow();
	}

	private void UpdateDirrectionArrow() {
		// A negative speed counts as clockwise, as for the saw.
		m_dirrectionArrowAnim.SetBool("clockwise", m_rotationSpeed < 0);
	}
}
