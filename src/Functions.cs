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
}
