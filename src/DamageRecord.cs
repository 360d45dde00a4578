/*
 * Popup announcing a new damage record with its money bonus; SetXPos fills it, places it and shows
 * it, using references that Start sets up.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageRecord : MonoBehaviour 
{
    private RectTransform m_rectTransform;
    private Animator m_anim;
    private GameObject m_tri1;
    private GameObject m_tri2;
    private Text m_bonus;
    private Text m_caption;

	void Start () 
    {
        m_rectTransform = (RectTransform)transform;
        m_anim = gameObject.GetComponent<Animator>();
        m_tri1 = transform.Find("bg").Find("triangle1").gameObject;
        m_tri2 = transform.Find("bg").Find("triangle2").gameObject;
        m_bonus = transform.Find("bg").Find("bonus").gameObject.GetComponent<Text>();
        m_caption = transform.Find("bg").Find("name").gameObject.GetComponent<Text>();
        // Only the first triangle shows until SetXPos picks one.
        m_tri2.SetActive(false);
	}

	public void SetXPos(float X, int newMoney)
    {
        // Near the right edge the popup moves left by its width, less 12, and its pointer swaps to
        // the other triangle; elsewhere the default triangle shows.
        if (X > 1550)
        {
            // Example: X of 1600 with a width of 200 becomes 1412.
            X -= m_rectTransform.rect.width - 12.0f;
            m_tri1.SetActive(false);
            m_tri2.SetActive(true);
        }
        else
        {
            m_tri1.SetActive(true);
            m_tri2.SetActive(false);
        }
        m_bonus.text = "+ $" + newMoney;
        // The caption is read on every call, so it follows the current language.
        m_caption.text = Localization.GetText("t_new_record", Language.NULL).ToUpper();
        m_rectTransform.localPosition = new Vector3(X, m_rectTransform.localPosition.y, m_rectTransform.localPosition.z);
        m_anim.SetTrigger("show");
    }
}
