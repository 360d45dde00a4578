using UnityEngine;

public class ZeroGSensor : MonoBehaviour
{
	ZeroGravity m_zeroG;

	public void Init(ZeroGravity zeroG)
	{
		m_zeroG = zeroG;
	}

	void OnTriggerEnter2D( Collider2D _collision )
	{
		string _tag = _collision.gameObject.tag;

		if (_tag == "Player")
		{
			// Only live parts trigger; every Player-tagged collider must carry a RagdollPart.
			if (!_collision.gameObject.GetComponent<RagdollPart>().isDead)
				m_zeroG.Trigger(_collision.gameObject.GetComponent<RagdollPart>());
		}
	}
}
