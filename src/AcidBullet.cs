using UnityEngine;

/// <summary>
/// Acid gun shot: burns the ragdoll part it hits, or sticks to a wall and stays there as acid
/// (AcidOnWall) until the gun clears its bullets in building mode.
/// </summary>
public class AcidBullet : MonoBehaviour {

	private GameObject m_owner;
	private float m_damage;
	// Set once the acid has hit a part or a wall.
	private bool m_landed = false;

	public void Init(GameObject owner, float damage)
	{
		m_owner = owner;
		m_damage = damage;
	}

	private void OnCollisionEnter2D(Collision2D _collision)
	{
		Hit(_collision.gameObject);
	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		Hit(_collider.gameObject);
	}

	private void Hit(GameObject _obj)
	{
		// Acid that has landed does no more direct hits.
		if(m_landed) {
			return;
		}

		if(_obj.tag == "walls") {
			StickToWall();
		}
		else if(_obj.tag == "Player") {
			RagdollPart part = _obj.GetComponent<RagdollPart>();
			// Dead parts are flown through.
			if(part == null || part.isDead) {
				return;
			}
			m_landed = true;
			part.GetRagdoll().DealDamage(part.GetPartType(), m_damage, m_owner.GetComponent<GridElement>().GetWeaponType(), Vector2.zero, false, m_owner);
			m_owner.GetComponent<Poison>().DestroyBullet(gameObject);
		}
	}

	private void StickToWall()
	{
		m_landed = true;
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		// The bug monster and ragdoll parts react to acid on a wall through this component.
		gameObject.AddComponent<AcidOnWall>();
	}
}
