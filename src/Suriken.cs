using UnityEngine;

/// <summary>
/// Thrown star: spins while it flies on its body and sticks where it hits a wall. The black hole
/// recognises it among the bodies it pulls in.
/// </summary>
public class Suriken : MonoBehaviour {

	[SerializeField]
	private float m_spinSpeed = 720f;

	private Rigidbody2D m_body;
	private bool m_stuck = false;

	private void Awake() {
		m_body = GetComponent<Rigidbody2D>();
	}

	private void Update() {
		if(m_stuck) {
			return;
		}
		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + m_spinSpeed * Time.deltaTime);
	}

	private void OnCollisionEnter2D(Collision2D _collision) {
		if(m_stuck || _collision.gameObject.tag != "walls") {
			return;
		}
		m_stuck = true;
		m_body.velocity = Vector2.zero;
		m_body.angularVelocity = 0;
		m_body.isKinematic = true;
	}
}
