using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the teleport pair: the grid takes the first and the second teleport from here, and
/// selling either one sells its partner too. In a round it carries the ragdoll from one teleport
/// to the other on a "cube": a carrier body with the rotation script, so the parts move and turn
/// together and their joints hold.
/// </summary>
public class TeleportManager : MonoBehaviour {

	public const int MAX_TELEPORTS = 2;
	/// <summary>
	/// After a jump the ragdoll is not taken again for this long, so it is not sent straight back.
	/// </summary>
	const float TELEPORT_DELAY = 0.5f;
	/// <summary>
	/// The carrier lets the parts go once it has reached the exit, or after this long at most.
	/// </summary>
	const float MAX_CARRY_TIME = 0.2f;

	private List<GameObject> m_teleports = new List<GameObject>();

	private GameObject m_cube;
	private List<Transform> m_carriedParts = new List<Transform>();
	private List<Transform> m_carriedPartsParents = new List<Transform>();
	private float m_lastTeleportTime = -TELEPORT_DELAY;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// A new teleport from the grid's teleport prefab; the first one made is the pair's first.
	/// </summary>
	public GameObject GetTeleport()
	{
		Functions.RemoveMissing(m_teleports);
		PlacementGrid grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		GameObject teleport = Instantiate<GameObject>(grid.teleport_pefab);
		teleport.SetActive(true);
		teleport.GetComponent<Teleport>().SetFirst(m_teleports.Count == 0);
		m_teleports.Add(teleport);
		return teleport;
	}

	public bool IsTeleportAvailable()
	{
		Functions.RemoveMissing(m_teleports);
		return m_teleports.Count < MAX_TELEPORTS;
	}

	public bool IsTeleportExist()
	{
		Functions.RemoveMissing(m_teleports);
		return m_teleports.Count > 0;
	}

	/// <summary>
	/// Called by the grid when a teleport is sold. The partner is sold with it, through the grid,
	/// so it leaves the grid's lists and its price is settled there.
	/// </summary>
	public void RemoveTeleport(GameObject _teleport)
	{
		m_teleports.Remove(_teleport);
		Functions.RemoveMissing(m_teleports);
		if (m_teleports.Count > 0)
		{
			GameObject partner = m_teleports[0];
			GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().DeleteObject(partner);
		}
	}

	/// <summary>
	/// The other teleport of the pair, or null while the pair is not complete.
	/// </summary>
	public Teleport GetPair(Teleport _teleport)
	{
		Functions.RemoveMissing(m_teleports);
		if (m_teleports.Count < MAX_TELEPORTS)
		{
			return null;
		}
		GameObject other = m_teleports[0] == _teleport.gameObject ? m_teleports[1] : m_teleports[0];
		return other.GetComponent<Teleport>();
	}

	/// <summary>
	/// Sends the whole ragdoll from _from to _to. Ignored while a jump is under way or just done.
	/// </summary>
	public void TeleportRagdoll(Ragdoll _ragdoll, Teleport _from, Teleport _to)
	{
		if (m_cube != null || Time.time - m_lastTeleportTime < TELEPORT_DELAY)
		{
			return;
		}
		m_lastTeleportTime = Time.time;
		StartCoroutine(CarryRagdoll(_ragdoll, _from.GetCenter(), _to));
	}

	/// <summary>
	/// The carrier is made at the entry and waits a frame, so its rotation script has started;
	/// then the parts are put on it, rotation.Teleport moves it to the exit and turns it a quarter
	/// turn, and the parts are handed back to their own parents. The carrier goes as far out of the
	/// exit, along its facing (its +x, mirrored on the right wall), as takes the turned parts clear
	/// of the exit's box, so they come out in the room and not in the wall behind it.
	/// </summary>
	private IEnumerator CarryRagdoll(Ragdoll _ragdoll, Vector3 _entry, Teleport _to)
	{
		m_cube = new GameObject();
		m_cube.name = "TeleportCube";
		m_cube.transform.position = new Vector3(_entry.x, _entry.y, 0);
		Rigidbody2D cubeBody = m_cube.AddComponent<Rigidbody2D>();
		cubeBody.isKinematic = true;
		cubeBody.gravityScale = 0;
		rotation carrier = m_cube.AddComponent<rotation>();

		yield return null;

		List<RagdollPart> parts = _ragdoll != null ? _ragdoll.GetPartsOfRagdoll() : new List<RagdollPart>();
		for (int i = 0; i < parts.Count; i++)
		{
			Transform part = parts[i].transform;
			m_carriedParts.Add(part);
			m_carriedPartsParents.Add(part.parent);
			part.SetParent(m_cube.transform);

			// The parts leave the exit turned as the carrier's own body is in rotation.Teleport.
			Rigidbody2D body = part.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				body.velocity = new Vector2(-body.velocity.y, -body.velocity.x);
			}
		}

		Bounds exitBox = _to.GetBox();
		Vector3 facing = _to.transform.TransformVector(Vector3.right).normalized;
		float front = Reach(exitBox.center, exitBox.extents, facing);
		// How far behind the exit's front the turned parts reach, were the carrier put on its centre.
		float behind = float.NegativeInfinity;
		for (int i = 0; i < parts.Count; i++)
		{
			// A quarter turn about the entry, as the carrier turns: (x, y) to (-y, x).
			Bounds box = parts[i].GetComponent<Collider2D>().bounds;
			Vector3 offset = box.center - _entry;
			Vector3 center = exitBox.center + new Vector3(-offset.y, offset.x, 0);
			behind = Mathf.Max(behind, front + Reach(center, new Vector3(box.extents.y, box.extents.x, 0), -facing));
		}
		Vector2 exit = exitBox.center + facing * Mathf.Max(0, behind);
		carrier.Teleport(exit, m_cube.transform.position);

		float time = 0;
		while (time < MAX_CARRY_TIME && Vector2.Distance(cubeBody.position, exit) > 0.01f)
		{
			yield return null;
			time += Time.deltaTime;
		}
		DestroyCube();
	}

	/// <summary>
	/// How far a box reaches along a direction of the room's axes.
	/// </summary>
	private static float Reach(Vector3 _center, Vector3 _extents, Vector3 _dir)
	{
		return Vector3.Dot(_center, _dir) + Mathf.Abs(_dir.x) * _extents.x + Mathf.Abs(_dir.y) * _extents.y;
	}

	/// <summary>
	/// Ends a jump under way: the parts go back to their parents and the carrier is removed. Also
	/// called when the round stops.
	/// </summary>
	public void DestroyCube()
	{
		StopAllCoroutines();
		for (int i = 0; i < m_carriedParts.Count; i++)
		{
			if (m_carriedParts[i] != null)
			{
				m_carriedParts[i].SetParent(m_carriedPartsParents[i]);
			}
		}
		m_carriedParts.Clear();
		m_carriedPartsParents.Clear();
		if (m_cube != null)
		{
			Destroy(m_cube);
			m_cube = null;
		}
		m_lastTeleportTime = Time.time;
	}
}
