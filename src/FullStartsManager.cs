/*
 * Shows a count on the child TextMesh at "countStarts/count" and hides its parent when the store
 * reports the full version. The first instance becomes the static one, and later copies remove
 * this component.
 */
using UnityEngine;

public class FullStartsManager : MonoBehaviour {

	static private FullStartsManager m_instance = null;

	private TextMesh m_countMobileStarts;

	void Awake()
	{
		if(m_instance == null)
		{
			m_instance = this;

			m_countMobileStarts = transform.Find("countStarts/count").GetComponent<TextMesh>();


			if(IAPManager.HasFullVersion())
			{
				HideCountMobileStarts();
			}

		}
		else{
			Destroy(this);
		}
	}

	/// <summary>
	/// Looks the text up again if Awake did not store it, as on a copy whose component is being
	/// removed.
	/// </summary>
	public void SetCountStarts(int _count)
	{
		if(m_countMobileStarts == null)
		{
			m_countMobileStarts = transform.Find("countStarts/count").GetComponent<TextMesh>();
		}

		m_countMobileStarts.text = _count.ToString();
	}

	public void HideCountMobileStarts()
	{
        m_countMobileStarts.transform.parent.gameObject.SetActive(false);
	}

	static public FullStartsManager instance
	{
		get{
			return m_instance;
		}
	}

}
