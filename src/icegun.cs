using UnityEngine;

/// <summary>
/// Ice gun: aims and shoots like the crossbow, with ice bullets. The bullet carries the damage:
/// IceCollision calls DealDamage when it sticks into a ragdoll part.
/// </summary>
public class icegun : Crossbow {

	protected override string GetWeaponPartName() {
		return "gun";
	}

	protected override void InitBolt(GameObject _bullet) {
		_bullet.name = "ice";
		_bullet.GetComponent<IceCollision>().SetGun(this);
	}

	/// <summary>
	/// Called by an ice bullet stuck in a ragdoll part: deals the gun's damage and pushes the part
	/// away from the gun.
	/// </summary>
	public void DealDamage(RagdollPart _part) {
		DeadDamage(_part);
	}
}
