using UnityEngine;

/// <summary>
/// Disco ball: one per room (the grid keeps it). In play mode its light rays (BlackholeRay) turn on
/// and sweep the room; at the round's end and in building mode they turn off.
/// </summary>
public class Disco : BaseWeapon {

	private BlackholeRay[] m_rays;

	protected override void Start() {
		m_weaponObj = transform.Find("ball").gameObject;
		base.Start();
		// The ball only lights the room; it never aims.
		m_needFollowRagdollParts = false;
		m_rays = GetComponentsInChildren<BlackholeRay>();
		m_grid.SetDisco(gameObject);
	}

	public override void InitLevel(int lvl) {
		m_lvl = lvl;
	}

	public override void PlayMode() {
		base.PlayMode();
		for(int i = 0; i < m_rays.Length; i++) {
			m_rays[i].ResetForPlayMode();
			m_rays[i].TurnOn();
		}
	}

	public override void BuildingMode() {
		base.BuildingMode();
		TurnOff();
		for(int i = 0; i < m_rays.Length; i++) {
			m_rays[i].ResetForPlayMode();
		}
	}

	public void TurnOff() {
		for(int i = 0; i < m_rays.Length; i++) {
			m_rays[i].TurnOff();
		}
	}

	private void OnDestroy() {
		// A sold ball frees the grid's single disco place.
		if(m_grid && m_grid.GetDisco() == gameObject) {
			m_grid.SetDisco(null);
		}
	}
}
