using UnityEngine;

/// <summary>
/// Tells which weapon a button buys or upgrades; the id is a PlacementGrid weapon type (0..38).
/// </summary>
public class WeaponButton : MonoBehaviour
{
	public int m_weaponId;
}
