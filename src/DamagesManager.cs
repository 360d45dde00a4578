/*
 * Spawns pooled floating damage numbers and can send every child back to the pool; its object
 * survives scene loads.
 */
using UnityEngine;

public class DamagesManager : MonoBehaviour {

    public GameObject m_damageDone_prefab;
    private GUIManager m_guiManager;
    public const float DAMAGE_LIFE_TIME = 1.0f;

	void Start () 
    {
        DontDestroyOnLoad(gameObject);
	}

    public void AddDamage(Vector3 pos, float damage)
    {
        // With no PoolManager, the damage is not shown.
        if (PoolManager.instance != null)
        {
            // Keeps the prefab's z so the number stays at its usual depth.
            Vector3 p = new Vector3(pos.x, pos.y, m_damageDone_prefab.transform.position.z);
            GameObject g = PoolManager.instance.damageTextPool.GetObject();
            g.transform.position = p;
            g.GetComponent<DamageDone>().Init(damage);
            PoolManager.instance.ReturnToPool(PoolManager.instance.damageTextPool, g, DAMAGE_LIFE_TIME);
        }
    }

    public void DestroyAllDamages() 
    {
        // The child count is read once, before the loop.
        int count = transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            PoolManager.instance.damageTextPool.ReturnObject(transform.GetChild(i).gameObject);
        }
    }
}
