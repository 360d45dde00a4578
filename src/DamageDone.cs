/*
 * Floating damage number: Init writes the damage as a whole number into a text and its shadow, and
 * Update drifts it upward at a slowing speed.
 */
using UnityEngine;

public class DamageDone : MonoBehaviour {

    private Vector2 m_aim;
    private float m_speed = 4f;
    private float m_lifeTime = 1f;
    private float m_mul = 0.1f;
    private float m_damage;
    private TextMesh m_text;
    private TextMesh m_shadow;

    public void Init(float damage)
    {
        // Aim starts at (0, 1), so the first upward speed is 4 units per second.
        m_aim = new Vector2(0, 4 / (m_speed ));
        m_damage = damage;
        m_shadow = transform.Find("shadow").GetComponent<TextMesh>();
        m_shadow.text = string.Empty + ((int)damage);
        Renderer ren = transform.Find("shadow").GetComponent<Renderer>();
        // The shadow sorts at 31 and the text at 1000 in the FX layer, so the text draws over its
        // shadow.
        ren.sortingOrder = 31;
        ren.sortingLayerName = "FX";

        m_text = transform.Find("text").GetComponent<TextMesh>();
        m_text.text = string.Empty + ((int)damage);
        ren = transform.Find("text").GetComponent<Renderer>();
        ren.sortingOrder = 1000;
        ren.sortingLayerName = "FX";
    }

	void Update () 
    {
        Vector3 p = transform.position;
        p.x += m_aim.x * Time.deltaTime * m_speed;
        p.y += m_aim.y * Time.deltaTime * m_speed;
        transform.position = p;
        // Speed drops by 5% per frame, so how fast it slows depends on frame rate.
        m_aim = m_aim * 0.95f;
        m_lifeTime -= Time.deltaTime;
	}
}
