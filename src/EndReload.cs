/*
 * Holds a flag that TriggerEndReload sets and ResetReloadTrigger clears, for polling.
 */
using UnityEngine;

public class EndReload : MonoBehaviour {
	
	private bool m_reloadEnded;
	
	public void TriggerEndReload()
	{
		m_reloadEnded = true;
	}
	
	public bool IsReloadEnded()
	{
		return m_reloadEnded;
	}

	public void ResetReloadTrigger()
	{
		m_reloadEnded = false;
	}
}
