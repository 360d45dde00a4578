using UnityEngine;

/// <summary>
/// Marks a weapon's "rune_icon" child, the icon a rune draws on the weapon it powers up;
/// GridElement keeps it.
/// </summary>
[DisallowMultipleComponent]
public class RuneIcon : MonoBehaviour
{
}
