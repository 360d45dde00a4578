using UnityEngine;

/// <summary>
/// Tesla tower: placed in pairs like the mini laser. One tower of a pair owns the lightning
/// (TeslaRay), stretched to its partner; a part crossing the charged lightning is shocked. The pair
/// is sold together.
/// </summary>
public class Tesla : MiniLaser {

	protected override void SetRayOwner(GameObject _ray) {
		_ray.GetComponent<TeslaRay>().SetTesla(this);
	}

	protected override string GetWeaponPartName() {
		return "tesla";
	}

	protected override GameObject GetPair() {
		return LightningManager.GetPair(gameObject);
	}
}
