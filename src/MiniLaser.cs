using UnityEngine;

/// <summary>
/// Mini laser: placed in pairs. One laser of a pair owns the beam (MinilaserRay), stretched to its
/// partner; a part crossing the charged beam is hit. The pair is sold together.
/// </summary>
public class MiniLaser : BaseWeapon {

	private MiniLaser m_connected;
	private bool m_destroyConnected = false;
	// This laser draws the pair's beam.
	private bool m_isMain = false;

	private GameObject m_ray;

	private void Awake() {
		m_ray = transform.Find("ray").gameObject;
		SetRayOwner(m_ray);
		m_ray.SetActive(false);
	}

	protected virtual void SetRayOwner(GameObject _ray) {
		_ray.GetComponent<MinilaserRay>().SetLaser(this);
	}

	protected virtual string GetWeaponPartName() {
		return "laser";
	}

	protected virtual GameObject GetPair() {
		return MiniLaserManager.GetPair(gameObject);
	}

	protected override void Start() {
		m_weaponObj = transform.Find(GetWeaponPartName()).gameObject;
		base.Start();
		// The beam hits through MinilaserRay, not by aiming.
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
	/// Links this laser with its pair from its manager (lasers pair in the order they are
	/// made). The link is kept here, since the grid asks for it after it has already removed the
	/// laser from the manager.
	/// </summary>
	private void Connect() {
		GameObject pair = GetPair();
		MiniLaser partner = pair ? pair.GetComponent<MiniLaser>() : null;
		if(partner == null || partner == m_connected) {
			return;
		}

		// The laser that links first draws the beam.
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
	/// Stretches the beam from this laser to its partner: the beam art is one unit long at scale 1.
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
	/// Out of ammo: the beam goes off and the partner hides with this laser.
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
