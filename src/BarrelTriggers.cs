/*
 * Launches the Barrel on its grandparent when EndActivate is called.
 */
using UnityEngine;

public class BarrelTriggers : MonoBehaviour
{
	Barrel m_barrel;

	// Use this for initialization
	void Start()
	{
		m_barrel = gameObject.transform.parent.parent.gameObject.GetComponent<Barrel>();
	}

	public void EndActivate()
	{
		m_barrel.Go();
	}
}
