using UnityEngine;

/// <summary>
/// Flag raised by the attack animation's last frame and polled by its weapon until reset.
/// </summary>
public class AttackEnded : MonoBehaviour {

	private bool m_ended;

	// Animation event at the end of the attack clip.
	public void TriggerAttackEnded()
	{
		m_ended = true;
	}

	public bool IsEnded()
	{
		return m_ended;
	}

	public void Reset()
	{
		m_ended = false;
	}
}
