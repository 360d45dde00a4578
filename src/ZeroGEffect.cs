using UnityEngine;

/// <summary>
/// The floating specks shown while zero gravity works on the ragdoll: the particle systems under
/// this object, hidden until Play shows and starts them; after the round Stop ends the emission and
/// Clear hides what is left.
/// </summary>
public class ZeroGEffect : MonoBehaviour {

	private ParticleSystem[] m_particles;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void Play()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		for (int i = 0; i < m_particles.Length; i++)
		{
			if (!m_particles[i].isPlaying)
			{
				m_particles[i].Play();
			}
		}
	}

	public void Stop()
	{
		for (int i = 0; i < m_particles.Length; i++)
		{
			m_particles[i].Stop();
		}
	}

	/// <summary>
	/// Hides the specks still in the air; Play shows them again.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
}
