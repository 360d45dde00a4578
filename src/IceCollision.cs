using UnityEngine;
using System.Collections;

/// <summary>
/// Ice bullet: on hitting a wall it sticks and leaves a frost decal; on hitting the ragdoll it
/// attaches to the hit part and deals damage. In both cases it is removed after m_timeToDestroy.
/// </summary>
public class IceCollision : MonoBehaviour
{
	[SerializeField]
	private GameObject m_frostPref;

	private BulletStat m_bulletStat;
	private icegun m_icegun;
	private GameObject m_frost;
	private float m_timeToDestroy = 1.5f;

	void Start()
	{
		m_bulletStat = gameObject.GetComponent<BulletStat>();
		transform.Find("stick").gameObject.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "walls")
		{
			// Removing the body and collider stops movement and any further trigger hits, so each
			// bullet is handled once.
			Destroy(gameObject.GetComponent<Rigidbody2D>());
			Destroy(gameObject.GetComponent<BoxCollider2D>());
			StartCoroutine(Dispose());

			CreateFrost(_collider.bounds);

			transform.Find("full").gameObject.SetActive(false);
			transform.Find("stick").gameObject.SetActive(true);
		}
		if (_collider.gameObject.tag == "Player")
		{
			Destroy(gameObject.GetComponent<Rigidbody2D>());
			Destroy(gameObject.GetComponent<BoxCollider2D>());
			StartCoroutine(Dispose());
			// Parenting to the hit part makes the stuck bullet follow the ragdoll.
			transform.parent = _collider.gameObject.transform;
			// SetGun must have been called before the bullet can hit the ragdoll.
			m_icegun.DealDamage(_collider.gameObject.GetComponent<RagdollPart>());
		}
	}

	public void SetGun(icegun _gun)
	{
		m_icegun = _gun;
	}

	private void CreateFrost(Bounds _bounds)
	{
		// Keeps one of the first three frost variants active; Range's upper bound of 3 is
		// exclusive.
		int random = Random.Range(0,3);
		m_frost = Instantiate(m_frostPref);
		for (int i = 0; i < m_frost.transform.childCount; ++i)
		{
			if(i != random)
				m_frost.transform.GetChild(i).gameObject.SetActive(false);
		}
		m_frost.transform.position = transform.TransformPoint(new Vector3(0.1f, 0, 0));

		// Rotates the frost by which side of the wall's bounds the bullet is on, so it faces away
		// from the wall: 180 degrees when it is left of the wall, 0 when right of it, 270 when
		// below and 90 when above. If it is inside the bounds, the prefab's own rotation is kept.
		if (_bounds.min.x > transform.position.x)
		{
			m_frost.transform.eulerAngles = new Vector3(0f, 0f, 180f);
		}
		else if (_bounds.max.x < transform.position.x)
		{
			m_frost.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		else if (_bounds.min.y > transform.position.y)
		{
			m_frost.transform.eulerAngles = new Vector3(0f, 0f, 270f);
		}
		else if (_bounds.max.y < transform.position.y)
		{
			m_frost.transform.eulerAngles = new Vector3(0f, 0f, 90f);
		}
	}

	private IEnumerator Dispose()
	{
		yield return new WaitForSeconds(m_timeToDestroy);
		// The frost decal is destroyed together with the bullet, so it lasts m_timeToDestroy as
		// well.
		Destroy(m_frost);
		Destroy(gameObject);
	}
}
