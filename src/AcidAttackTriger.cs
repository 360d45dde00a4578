using UnityEngine;

/// <summary>
/// Flag raised by the acid gun's attack animation at the frame the shot leaves the barrel; the gun
/// spawns the bullet and resets it.
/// </summary>
public class AcidAttackTriger : MonoBehaviour {

	private bool m_needAttack;

	// Animation event in the attack clip.
	public void TriggerAttack()
	{
		m_needAttack = true;
	}

	public bool NeedAttack()
	{
		return m_needAttack;
	}

	public void Reset()
	{
		m_needAttack = false;
	}
}
