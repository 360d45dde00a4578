/*
 * Health row: SetValues writes "life/max" as whole numbers and scales the bar's width by their
 * ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageStat : MonoBehaviour {
    
    private Text m_text;
    private GameObject m_bar;

	void Start () 
    {
        m_text = transform.Find("value").GetComponent<Text>();
        m_bar = transform.Find("bar").gameObject;
	}

	public void SetValues(float life, float maxLife)
    {
        // Children are looked up on every call, so this works even before Start runs.
        m_text = transform.Find("value").GetComponent<Text>();
        m_bar = transform.Find("bar").gameObject;
        m_text.text = string.Empty + (int)life + "/" + (int)maxLife;
        // Clamped at 0 below but not above; 50 of 200 gives 0.25.
        float val = Mathf.Max(0, life / maxLife);
        m_bar.transform.localScale = new Vector3(val, m_bar.transform.localScale.y);
    }
}
