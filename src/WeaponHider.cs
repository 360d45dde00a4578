using UnityEngine;

/// <summary>
/// A hatch that swallows a weapon with no ammo left. Its doors open, the weapon slides back into
/// it (BaseWeapon.HideFromScene), then the doors close over it. The door animation on the child
/// calls back through HiderAnim.
/// </summary>
public class WeaponHider : MonoBehaviour {

	public const string OPEN_TRIGGER = "open";
	public const string CLOSE_TRIGGER = "close";

	private BaseWeapon m_weapon;
	private Animator m_doorsAnim;
	private bool m_isOpened = false;

	/// <summary>
	/// Takes the weapon's horizontal scale, so the hatch faces the same way as the weapon, and
	/// starts opening the doors.
	/// </summary>
	public void InitWeapon(BaseWeapon _weapon, float _scaleX)
	{
		m_weapon = _weapon;
		m_isOpened = false;
		transform.localScale = new Vector3(_scaleX, transform.localScale.y, transform.localScale.z);

		m_doorsAnim = GetComponentInChildren<Animator>();
		m_doorsAnim.SetTrigger(OPEN_TRIGGER);
	}

	/// <summary>
	/// Called by the weapon once it is inside; the doors close only after they have opened.
	/// </summary>
	public void CloseDoors()
	{
		if (m_isOpened)
		{
			m_doorsAnim.SetTrigger(CLOSE_TRIGGER);
		}
	}

	/// <summary>
	/// Animation event at the end of the opening: the weapon starts to slide in.
	/// </summary>
	public void DoorsOpened()
	{
		m_isOpened = true;
		if (m_weapon != null)
		{
			m_weapon.HideFromScene();
		}
	}

	/// <summary>
	/// Animation event at the end of the closing: the weapon is gone and the hatch stays shut
	/// until the round is cleared.
	/// </summary>
	public void DoorsClosed()
	{
		m_weapon = null;
		// Nothing more plays on a shut hatch.
		m_doorsAnim.enabled = false;
	}
}
