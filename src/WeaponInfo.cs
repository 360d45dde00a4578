using UnityEngine;

/// <summary>
/// The weapon info panel of the building GUI. BuildingGUI plays its Animator ("no_money").
/// </summary>
[DisallowMultipleComponent]
public class WeaponInfo : MonoBehaviour
{
}
