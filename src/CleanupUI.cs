/*
 * Destroys the assigned PC-only object on Awake and leaves the mobile object untouched.
 */
using UnityEngine;

public class CleanupUI : MonoBehaviour
{
    [SerializeField]
	private GameObject _mobile;
	[SerializeField]
	private GameObject _pc;

    // Use this for initialization
    void Awake(){

		if(_pc != null)
		{
			Destroy(_pc);
		}
	}
}
