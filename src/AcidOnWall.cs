using UnityEngine;

/// <summary>
/// Acid left on a wall by an acid bullet. A live ragdoll part that touches it is put on poison;
/// the bug monster finds it through MonstroSensor.
/// </summary>
public class AcidOnWall : MonoBehaviour {

	// Radius of the poison put on the ragdoll around the acid.
	private const float POISON_RADIUS = 1f;

	private void OnCollisionEnter2D(Collision2D _collision)
	{
		PoisonPart(_collision.gameObject);
	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		PoisonPart(_collider.gameObject);
	}

	private void PoisonPart(GameObject _obj)
	{
		if(_obj.tag != "Player") {
			return;
		}
		RagdollPart part = _obj.GetComponent<RagdollPart>();
		if(part == null || part.isDead) {
			return;
		}
		part.GetRagdoll().PutOnPoison(transform.position, POISON_RADIUS);
	}
}
