using UnityEngine;

/// <summary>
/// A rocket fired by the rocket launcher. It flies along its nose, turning toward the ragdoll part
/// it was fired at, and explodes on a wall, on the ragdoll or at the end of its flight time; the
/// launcher deals the explosion damage (Rocket.SetRealDemage). A chicken flies straight.
/// </summary>
public class RocketBullet : MonoBehaviour {

	[SerializeField]
	private float m_speed = 12f;
	[SerializeField]
	private float m_damage = 50f;
	[SerializeField]
	private float m_impulse = 10f;
	// Degrees the rocket may turn each physics step.
	[SerializeField]
	private float m_turnSpeed = 4f;
	[SerializeField]
	private float m_lifeTime = 4f;

	// Walls touched right after launch (the launcher's own wall) are ignored.
	private const float ARM_TIME = 0.1f;

	private Rigidbody2D m_body;
	private RagdollPart m_part;
	private Rocket m_rocketgun;
	private bool m_isChicken = false;
	private bool m_exploded = false;
	private float m_time = 0f;

	private void Awake() {
		m_body = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate() {
		if(m_exploded) {
			return;
		}

		m_time += Time.fixedDeltaTime;
		if(m_time > m_lifeTime) {
			Explode();
			return;
		}

		if(!m_isChicken && m_part && !m_part.isDead) {
			TurnToPart();
		}

		Vector3 dir = transform.TransformVector(Vector3.right);
		dir.Normalize();
		m_body.velocity = new Vector2(dir.x, dir.y) * m_speed;
	}

	private void TurnToPart() {
		Vector3 dir = transform.TransformVector(Vector3.right);
		dir.z = 0;
		dir.Normalize();
		Vector3 target = m_part.GetPosition() - transform.position;
		target.z = 0;
		target.Normalize();

		float dot = Mathf.Max(-1f, Mathf.Min(1f, Vector3.Dot(dir, target)));
		float angle = Mathf.Acos(dot) * 180f / Mathf.PI;
		// The sign of the cross product's z picks the turn direction.
		float sign = Vector3.Cross(dir, target).z < 0 ? -1f : 1f;
		float step = Mathf.Min(angle, m_turnSpeed) * sign;

		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + step);
	}

	private void OnCollisionEnter2D(Collision2D _collision) {
		Hit(_collision.gameObject);
	}

	private void OnTriggerEnter2D(Collider2D _collider) {
		Hit(_collider.gameObject);
	}

	private void Hit(GameObject _obj) {
		if(_obj.tag == "Player" || (_obj.tag == "walls" && m_time > ARM_TIME)) {
			Explode();
		}
	}

	private void Explode() {
		if(m_exploded) {
			return;
		}
		m_exploded = true;
		m_body.velocity = Vector2.zero;

		if(m_rocketgun) {
			m_rocketgun.SetRealDemage(gameObject, m_damage, m_impulse);
		}
		Game.instance.decalManager.SpawnExplotionDecal(transform.position, 1f);
		Destroy(gameObject);
	}

	public void SetAsChicken() {
		m_isChicken = true;
		transform.Find("chicken").gameObject.SetActive(true);
		transform.Find("rocket 1").gameObject.SetActive(false);
	}

	public void SetRagdollPart(RagdollPart _part) {
		m_part = _part;
	}

	public void SetMainRocketgun(Rocket _rocket) {
		m_rocketgun = _rocket;
		// A launcher mirrored on the right wall aims its barrel along its -x; the rocket it lets go
		// of is not mirrored, so it is turned to leave along the barrel.
		if(_rocket.transform.lossyScale.x < 0) {
			transform.eulerAngles = new Vector3(0, 0, 180f - transform.eulerAngles.z);
		}
	}

	/// <summary>
	/// Stops the rocket without an explosion; the launcher destroys it right after.
	/// </summary>
	public void Dispose() {
		m_exploded = true;
		m_body.velocity = Vector2.zero;
	}
}
