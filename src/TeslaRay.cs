using UnityEngine;

/// <summary>
/// Trigger on the lightning between two teslas; like the mini laser's ray, the last live ragdoll
/// part that entered is shocked once each time the tesla is charged (state 3). needAttack stays set
/// while a part is inside, so a pool the lightning touches lights up (Water).
/// </summary>
public class TeslaRay : MonoBehaviour {

	public bool needAttack;

	private Tesla m_tesla;
	private GameObject m_lastPart;

	void Update () {
		if (m_tesla && m_lastPart) {
			// A dead part is dropped; a new part must enter before shocking resumes.
			if(m_lastPart.GetComponent<RagdollPart>().isDead) {
				m_lastPart = null;
				needAttack = false;
				return;
			}

			if(needAttack && m_tesla.GetState() == BaseWeapon.S_SHOT) {
				m_tesla.ForceAttack(m_lastPart.GetComponent<RagdollPart>(), 0);
				m_tesla.ChangeState(BaseWeapon.S_AIM);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D _collision) {
		// Only live parts, and only in play mode, when the tesla is charging or charged.
		if(_collision.gameObject.tag == "Player" && !_collision.gameObject.GetComponent<RagdollPart>().isDead
			&& (m_tesla.GetState() == BaseWeapon.S_AIM || m_tesla.GetState() == BaseWeapon.S_SHOT)) {
			needAttack = true;
			m_lastPart = _collision.gameObject;
		}
	}

	private void OnTriggerExit2D(Collider2D _collision) {
		if (_collision.gameObject == m_lastPart) {
			needAttack = false;
			m_lastPart = null;
		}
	}

	private void OnDisable() {
		needAttack = false;
		m_lastPart = null;
	}

	public void SetTesla(Tesla _tesla) {
		m_tesla = _tesla;
	}
}
