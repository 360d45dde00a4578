using UnityEngine;

public class SetAlphaAsParentAlpha : MonoBehaviour
{
	SpriteRenderer spr;
	SpriteRenderer prntSpr;

	// Use this for initialization
	void Start ()
	{
		spr = GetComponent<SpriteRenderer>();
		prntSpr = transform.parent.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only alpha follows the parent; this sprite keeps its own RGB.
		spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, prntSpr.color.a);		
	}
}
