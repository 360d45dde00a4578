/*
 * Exposes a read-only static authentication flag that starts false.
 */
using UnityEngine;

public class GPGManager : MonoBehaviour {

	static private bool _isAuthenticate = false;
	static public bool isAuthenticate
	{
		get
		{
			return _isAuthenticate;
		}
	}

}
