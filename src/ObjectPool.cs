using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies of one prefab that are used again instead of being made and destroyed each time. The
/// copies live under parent (the PoolManager when none is set) and are inactive while free.
/// </summary>
[System.Serializable]
public class ObjectPool {

	public GameObject prefab;
	public Transform parent;

	private List<GameObject> m_all = new List<GameObject>();
	private List<GameObject> m_free = new List<GameObject>();
	/// <summary>
	/// How many times each copy has been taken, so a late return of an earlier use is ignored.
	/// </summary>
	private Dictionary<GameObject, int> m_takes = new Dictionary<GameObject, int>();

	/// <summary>
	/// A free copy, or a new one; it comes back active, and its particle system plays again.
	/// </summary>
	public GameObject GetObject()
	{
		GameObject obj = null;
		while (obj == null && m_free.Count > 0)
		{
			obj = m_free[m_free.Count - 1];
			m_free.RemoveAt(m_free.Count - 1);
		}
		if (obj == null)
		{
			Transform holder = parent != null ? parent : PoolManager.instance.transform;
			obj = Object.Instantiate<GameObject>(prefab, holder);
			m_all.Add(obj);
			m_takes[obj] = 0;
		}
		m_takes[obj] = m_takes[obj] + 1;
		obj.SetActive(true);

		ParticleSystem ps = obj.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			ps.Play();
		}
		return obj;
	}

	public void ReturnObject(GameObject _obj)
	{
		if (_obj == null || m_free.Contains(_obj))
		{
			return;
		}
		_obj.SetActive(false);
		if (m_all.Contains(_obj))
		{
			m_free.Add(_obj);
		}
	}

	public int GetTakeCount(GameObject _obj)
	{
		int count;
		m_takes.TryGetValue(_obj, out count);
		return count;
	}

	/// <summary>
	/// Destroys every copy, free or in use; the next GetObject makes new ones.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < m_all.Count; i++)
		{
			if (m_all[i] != null)
			{
				Object.Destroy(m_all[i]);
			}
		}
		m_all.Clear();
		m_free.Clear();
		m_takes.Clear();
	}
}
