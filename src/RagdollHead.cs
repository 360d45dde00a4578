using UnityEngine;

/// <summary>
/// The head's face: state is the index of the current skin's emotion sprite, from calm (0) to
/// agony (3) as the ragdoll's damage grows.
/// </summary>
public class RagdollHead : MonoBehaviour
{
	public const int MAX_STATE = 3;

	public int state = 0;

	private Ragdoll m_ragdoll;

	private void Start()
	{
		m_ragdoll = GetComponentInParent<Ragdoll>();
	}

	private void Update()
	{
		if(m_ragdoll != null)
		{
			float maxHealth = m_ragdoll.GetTotalMaxHealth();
			if(maxHealth > 0f)
			{
				// A quarter of the total health lost moves the face one step on.
				state = Mathf.Min(MAX_STATE, (int)(4f * m_ragdoll.GetTotalDamage() / maxHealth));
			}
		}
	}
}
