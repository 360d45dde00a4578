using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the crossbow bolts that have stuck in a wall or in the ragdoll. A stuck bolt deals no
/// more damage; bolts in walls are removed with the round (WallManager), and only the newest
/// MAX_STUCK_BOLTS stay on screen.
/// </summary>
public class CrossbowBoltManager : MonoBehaviour {

	const int MAX_STUCK_BOLTS = 40;

	private List<GameObject> m_stuckBolts = new List<GameObject>();

	public void AddAsHit(GameObject _bolt, bool _inRagdoll)
	{
		BulletStat stat = _bolt.GetComponent<BulletStat>();
		if (stat != null)
		{
			stat.m_isActive = false;
		}
		// Bolts in the ragdoll go with it; bolts in walls are taken out after the round.
		if (!_inRagdoll)
		{
			WallManager.AddObject(_bolt);
		}

		m_stuckBolts.RemoveAll(b => b == null);
		m_stuckBolts.Add(_bolt);
		if (m_stuckBolts.Count > MAX_STUCK_BOLTS)
		{
			Destroy(m_stuckBolts[0]);
			m_stuckBolts.RemoveAt(0);
		}
	}

	/// <summary>
	/// Points a bolt that hit a wall the way it flew into it: _velocity is its velocity before the
	/// contact (its body's own has already lost the part into the wall).
	/// </summary>
	public void ResetAngle(GameObject _bolt, Vector2 _velocity)
	{
		Rigidbody2D body = _bolt.GetComponent<Rigidbody2D>();
		if (body == null || _velocity.magnitude <= 0)
		{
			return;
		}
		float angle = LightingSegment.GetAngle(new Vector3(_velocity.x, _velocity.y, 0));
		_bolt.transform.eulerAngles = new Vector3(0, 0, angle);
		body.angularVelocity = 0;
	}
}
