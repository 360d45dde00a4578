using UnityEngine;

/// <summary>
/// One teleport of the pair. In a round, what enters its trigger comes out of the other one:
/// bullets are moved across and turned, the ragdoll is carried over whole by the TeleportManager.
/// </summary>
public class Teleport : MonoBehaviour {

	private bool m_isFirst = false;
	private TeleportManager m_manager;

	void Start()
	{
		m_manager = GameObject.Find("Managers").GetComponent<TeleportManager>();
	}

	public void SetFirst(bool _val)
	{
		m_isFirst = _val;
	}

	/// <summary>
	/// True for the teleport the pair was bought with, false for the second one.
	/// </summary>
	public bool IsFirst()
	{
		return m_isFirst;
	}

	/// <summary>
	/// The middle of its trigger box, where things go in and come out.
	/// </summary>
	public Vector3 GetCenter()
	{
		return GetBox().center;
	}

	/// <summary>
	/// Its trigger box (an empty one at its origin when it has none).
	/// </summary>
	public Bounds GetBox()
	{
		Collider2D[] colliders = gameObject.GetComponents<Collider2D>();
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].isTrigger)
			{
				return colliders[i].bounds;
			}
		}
		return new Bounds(transform.position, Vector3.zero);
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (Game.state != Game.PLAY_MODE || m_manager == null)
		{
			return;
		}
		Teleport exit = m_manager.GetPair(this);
		if (exit == null)
		{
			return;
		}

		BulletStat bullet = _collider.gameObject.GetComponent<BulletStat>();
		if (bullet != null)
		{
			SendBullet(bullet, exit);
			return;
		}

		RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();
		if (part != null && part.GetRagdoll() != null)
		{
			m_manager.TeleportRagdoll(part.GetRagdoll(), this, exit);
		}
	}

	/// <summary>
	/// The bullet leaves the exit with its velocity turned as rotation.Teleport turns a body's,
	/// (x, y) to (-y, -x), and faces its new direction. It ignores teleports for a moment after, so
	/// the exit does not send it back.
	/// </summary>
	private void SendBullet(BulletStat _bullet, Teleport _exit)
	{
		if (!_bullet.m_isActive || _bullet.GetIgnoreTeleport())
		{
			return;
		}
		_bullet.SetIgnoreTeleport(true);

		Transform bulletTransform = _bullet.transform;
		Vector3 exitPos = _exit.GetCenter();
		bulletTransform.position = new Vector3(exitPos.x, exitPos.y, bulletTransform.position.z);

		Rigidbody2D body = _bullet.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.position = new Vector2(exitPos.x, exitPos.y);
			Vector2 velocity = new Vector2(-body.velocity.y, -body.velocity.x);
			body.velocity = velocity;
			if (velocity.magnitude > 0)
			{
				float angle = LightingSegment.GetAngle(new Vector3(velocity.x, velocity.y, 0));
				bulletTransform.eulerAngles = new Vector3(0, 0, angle);
			}
		}

		// A bolt swaps its trails, so no streak is drawn between the two teleports.
		BoltCollision bolt = _bullet.GetComponent<BoltCollision>();
		if (bolt != null)
		{
			bolt.ignogeTeleport = true;
			bolt.CopyTrail();
		}
	}
}
