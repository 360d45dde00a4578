using UnityEngine;

public class DestroyWhenParticleSystemEnded : MonoBehaviour
{
 	ParticleSystem ps;

	// Use this for initialization
	void Start ()
	{
		ps = GetComponent<ParticleSystem>();

	}

    // Update is called once per frame
    void Update()
    {
        // The object destroys itself on the first frame its particle system reports stopped.
        if (ps.isStopped )
        {
            Destroy( gameObject );
        }
    }
}
