using UnityEngine;

/// <summary>
/// Zero gravity field: when a live ragdoll part enters its sensor while it is charged, it spends a
/// charge and turns the ragdoll's gravity off (Game.ZeroG). Once the charges are used up the field
/// gives its hold back (Game.ReduceZeroG) and hides.
/// </summary>
public class ZeroGravity : BaseWeapon {

	private bool m_active = false;

	private void Awake() {
		transform.Find("sensor").GetComponent<ZeroGSensor>().Init(this);
	}

	protected override void Start() {
		m_weaponObj = transform.Find("device").gameObject;
		base.Start();
		// The field works through its sensor, not by aiming.
		m_needFollowRagdollParts = false;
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

	/// <summary>
	/// Called by ZeroGSensor for a live part entering the field; only a charged field (state 3)
	/// with charges left acts.
	/// </summary>
	public void Trigger(RagdollPart _part) {
		if(m_state != S_SHOT || m_ammo <= 0) {
			return;
		}
		float distance = Vector2.Distance(_centerTransform.position, _part.GetPosition());
		Attack(_part, distance);
	}

	protected override void OnShot(RagdollPart _part, float distance) {
		p_game.ZeroG();
		GameObject.Find("ZeroGEffect").GetComponent<ZeroGEffect>().Play();
		m_active = true;
		ChangeState(S_AIM);
	}

	protected override void HideWeapon() {
		ReleaseZeroG();
	}

	protected override void ResetForBuildingMode() {
		ReleaseZeroG();
	}

	private void ReleaseZeroG() {
		if(m_active) {
			m_active = false;
			p_game.ReduceZeroG();
		}
	}
}
