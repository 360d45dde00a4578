/*
 * Scales a child "bar" sprite horizontally to show m_currVal as a share of m_maxVal, clamped to
 * 0–1. The values come from SetVals or the public fields.
 */
using UnityEngine;

public class SimpleProgressor : MonoBehaviour {
	public static Color myGreen = new Color(0.0f, 1.0f, 0.298f, 1.0f);
	public static Color myYellow = new Color(1.0f, 0.91f, 0.25f, 1.0f);
	public int m_currVal;
	public int m_maxVal;

	private SpriteRenderer m_barSprite = null;
	private Transform m_barTransform = null;
	private float m_originalScaleX = 1.0f;
	/// <summary>
	/// Starts at -1, which no clamped percent can equal, so the first Update always applies a
	/// scale.
	/// </summary>
	private float _oldPercent = -1.0f;

	// Use this for initialization
	void Start () {
		m_barTransform = transform.Find("bar").transform;
		m_barSprite = m_barTransform.GetComponent<SpriteRenderer>();
		// The scene's own bar width counts as 100 percent.
		m_originalScaleX = m_barTransform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {
		// With m_maxVal 0 the division yields NaN or infinity; infinity is clamped to 1, and NaN
		// counts as 0.
		float percent = (float)m_currVal / (float)m_maxVal;
		if (percent < 0.0f || float.IsNaN(percent)) {
			percent = 0.0f;
		}
		if (percent > 1.0f) {
			percent = 1.0f;
		}
		if (_oldPercent == percent) {
			return;
		}
		_oldPercent = percent;
		// Only the X scale changes, e.g. 3 of 4 gives 0.75 times the original width.
		m_barTransform.localScale = new Vector3(percent * m_originalScaleX, m_barTransform.localScale.y, m_barTransform.localScale.z);
	}

	public void SetActive(bool flag) {
		gameObject.SetActive(flag);
	}

	public void SetVals(int curr, int max) {
		m_currVal = curr;
		m_maxVal = max;
	}

	public void SetBarColorMoreAmmo() {
		m_barSprite.color = myYellow;
	}

	public void SetGreenBarColor() {
		m_barSprite.color = myGreen;
	}
}
