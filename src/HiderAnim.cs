/*
 * Forwards door animation events to the WeaponHider component on the parent object.
 */
using UnityEngine;

public class HiderAnim : MonoBehaviour
{
	public void DoorsOpened()
	{
		transform.parent.gameObject.GetComponent<WeaponHider>().DoorsOpened();
	}

	public void DoorsClosed()
	{
		transform.parent.gameObject.GetComponent<WeaponHider>().DoorsClosed();
	}
}
