using UnityEngine;

/// <summary>
/// Tesla tower: placed in pairs. One tower of a pair owns the lightning (TeslaRay), stretched to its
/// partner; a part crossing the charged lightning is shocked. The pair is sold together.
/// </summary>
public class Tesla : BaseWeapon {

	private Tesla m_connected;
	private bool m_destroyConnected = false;
	// This tower draws the pair's lightning.
	private bool m_isMain = false;

	private GameObject m_ray;

	private void Awake() {
		m_ray = transform.Find("ray").gameObject;
		m_ray.GetComponent<TeslaRay>().SetTesla(this);
		m_ray.SetActive(false);
	}

	protected override void Start() {
		m_weaponObj = transform.Find("tesla").gameObject;
		base.Start();
		// The lightning hits through TeslaRay, not by aiming.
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
	/// Links this tower with its pair from LightningManager (towers pair in the order they are
	/// made). The link is kept here, since the grid asks for it after it has already removed the
	/// tower from the manager.
	/// </summary>
	private void Connect() {
		GameObject pair = LightningManager.GetPair(gameObject);
		Tesla partner = pair ? pair.GetComponent<Tesla>() : null;
		if(partner == null || partner == m_connected) {
			return;
		}

		// The tower that links first draws the lightning.
		m_connected = partner;
		m_destroyConnected = true;
		m_isMain = true;
		m_ray.SetActive(true);

		partner.m_connected = this;
		partner.m_destroyConnected = true;
		partner.m_isMain = false;
		partner.m_ray.SetActive(false);
	}

	protected override void Update() {
		base.Update();
		Connect();
		if(m_isMain && m_connected) {
			UpdateRay();
		}
	}

	/// <summary>
	/// Stretches the lightning from this tower to its partner: the art is one unit long at scale 1.
	/// </summary>
	private void UpdateRay() {
		Vector3 local = transform.InverseTransformVector(m_connected.transform.position - transform.position);
		local.z = 0;
		float length = local.magnitude;
		if(length <= 0) {
			return;
		}
		float angle = Mathf.Acos(local.x / length) * 180f / Mathf.PI;
		if(local.y < 0) {
			angle = -angle;
		}
		m_ray.transform.localPosition = Vector3.zero;
		m_ray.transform.localEulerAngles = new Vector3(0, 0, angle);
		m_ray.transform.localScale = new Vector3(length, m_ray.transform.localScale.y, 1);
	}

	/// <summary>
	/// Out of ammo: the lightning goes off and the partner hides with this tower.
	/// </summary>
	protected override void HideWeapon() {
		m_ray.SetActive(false);
		if(m_connected && m_connected.GetState() != S_HIDE && m_connected.GetState() != S_HIDEN) {
			m_connected.ChangeState(S_HIDE);
		}
	}

	protected override void ResetForBuildingMode() {
		m_ray.SetActive(m_isMain && m_connected);
	}

	public GameObject GetConnectedPart() {
		if(m_connected) {
			return m_connected.gameObject;
		}
		return null;
	}

	public bool GetDestroyConnected() {
		return m_destroyConnected;
	}

	public void ResetDestroyConnected() {
		m_destroyConnected = false;
	}
}
