using UnityEngine;

public class RandererLayer : MonoBehaviour
{
	[SerializeField]
	private string m_layer = "Weapons1Back";

	[SerializeField]
	private int m_orderInLayer = 0;

	// Use this for initialization
	void Start ()
	{
		// Puts the trail on a sorting layer and order, which the inspector doesn't show for
		// trails.
		GetComponent<TrailRenderer>().sortingLayerName = m_layer;
		GetComponent<TrailRenderer>().sortingOrder = m_orderInLayer;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
