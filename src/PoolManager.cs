using UnityEngine;
using System.Collections;

/// <summary>
/// The object pools: the barrel rocket's explosions and the floating damage numbers.
/// </summary>
public class PoolManager : MonoBehaviour {

	public static PoolManager instance;

	public ObjectPool rocketBig360Pool = new ObjectPool();
	public ObjectPool rocketBig180Pool = new ObjectPool();
	public ObjectPool damageTextPool = new ObjectPool();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Gives _obj back to _pool after _delay seconds of game time, unless it has been given back
	/// and taken again meanwhile.
	/// </summary>
	public void ReturnToPool(ObjectPool _pool, GameObject _obj, float _delay)
	{
		StartCoroutine(ReturnLater(_pool, _obj, _pool.GetTakeCount(_obj), _delay));
	}

	private IEnumerator ReturnLater(ObjectPool _pool, GameObject _obj, int _take, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		if (_obj != null && _pool.GetTakeCount(_obj) == _take)
		{
			_pool.ReturnObject(_obj);
		}
	}

	/// <summary>
	/// Used on the way back to the main menu: every pooled object is destroyed.
	/// </summary>
	public void ResetAllPools()
	{
		StopAllCoroutines();
		rocketBig360Pool.Reset();
		rocketBig180Pool.Reset();
		damageTextPool.Reset();
	}
}
