/*
 * Makes the PlacementGrid ignore selection while this object exists: Start turns this on and
 * OnDestroy turns it off.
 */
using UnityEngine;

public class WeaponSelection : MonoBehaviour {
	// Use this for initialization
	void Start () {
        GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().IgnoreSelection();
	}
	
	void OnDestroy()
    {
        // The grid may already be gone, so it is looked up before its selection is restored.
        if(GameObject.Find("PlacementGrid") != null)
        {
            GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().StopIgnoreSelection();
        }
	}
}
