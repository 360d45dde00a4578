/*
 * Button target that forwards a click to IAPManager.StartPurchase.
 */
using UnityEngine;

public class TestIAPButtonComponent : MonoBehaviour
{
	public TestIAPButtonComponent ()
	{
	}

	public void StartPurchase()
	{
		IAPManager.StartPurchase();
	}
}
