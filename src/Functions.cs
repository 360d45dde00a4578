using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared helpers of the weapons.
/// </summary>
public static class Functions
{
	/// <summary>
	/// Moves the object and all its children to the named layer.
	/// </summary>
	public static void ChangeLayer(GameObject obj, string layerName)
	{
		if (obj == null)
		{
			return;
		}
		obj.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in obj.transform)
		{
			ChangeLayer(child.gameObject, layerName);
		}
	}

	/// <summary>
	/// An explosion at pos: every ragdoll part within radius is pushed away from pos and damaged.
	/// Both fall off linearly with distance, full at the centre and nothing at the radius.
	/// </summary>
	public static void ExplotionDamageAndImpulse(Ragdoll ragdoll, Vector3 pos, float radius, float impulse, float damage, int weaponType, GameObject source = null)
	{
		if (ragdoll == null || radius <= 0f)
		{
			return;
		}
		List<RagdollPart> parts = ragdoll.GetPartsOfRagdoll();
		for (int i = 0; i < parts.Count; i++)
		{
			RagdollPart part = parts[i];
			if (part == null)
			{
				continue;
			}
			Vector3 partPos = part.GetPosition();
			Vector2 dir = new Vector2(partPos.x - pos.x, partPos.y - pos.y);
			float distance = dir.magnitude;
			if (distance > radius)
			{
				continue;
			}
			float power = 1f - distance / radius;
			dir.Normalize();
			Vector2 push = dir * (impulse * power);
			part.SetImpuls(push);
			if (damage > 0f)
			{
				ragdoll.DealDamage(part.GetPartType(), damage * power, weaponType, push, false, source);
			}
		}
	}

	/// <summary>
	/// Forgets the objects that are destroyed or no longer on the grid (a silent clear, as when a
	/// room is loaded, does not sell them one by one).
	/// </summary>
	public static void RemoveMissing(List<GameObject> objects)
	{
		GameObject gridObj = GameObject.Find("PlacementGrid");
		List<GameObject> onGrid = gridObj != null ? gridObj.GetComponent<PlacementGrid>().GetObjects() : null;
		objects.RemoveAll(o => o == null || (onGrid != null && !onGrid.Contains(o)));
	}

	/// <summary>
	/// For objects that work in pairs, listed in the order they were made (0 and 1 are a pair, 2
	/// and 3 the next, and so on): the partner of obj, or null while it has none.
	/// </summary>
	public static GameObject GetPair(List<GameObject> objects, GameObject obj)
	{
		int index = objects.IndexOf(obj);
		if (index < 0)
		{
			return null;
		}
		int pairIndex = index % 2 == 0 ? index + 1 : index - 1;
		return pairIndex < objects.Count ? objects[pairIndex] : null;
	}
}
