using UnityEngine;

/// <summary>
/// The GUI of a running round: the stop button, shown once the weapons start and blinking when the
/// round is over.
/// </summary>
public class IngameGUI : MonoBehaviour
{
	private GameObject m_stopButton;
	private Animator m_stopAnim;
	private bool m_inited = false;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		if(m_inited)
		{
			return;
		}
		m_inited = true;
		m_stopButton = transform.Find("b_stop").gameObject;
		m_stopAnim = m_stopButton.GetComponent<Animator>();
	}

	public void ShowStopButton()
	{
		Init();
		m_stopButton.SetActive(true);
		m_stopAnim.SetBool("blink", false);
	}

	public void HideStopButton()
	{
		Init();
		m_stopAnim.SetBool("blink", false);
		m_stopButton.SetActive(false);
	}

	/// <summary>
	/// The round is over: the button blinks to ask for the next ragdoll.
	/// </summary>
	public void StartButtonBlink()
	{
		Init();
		m_stopButton.SetActive(true);
		m_stopAnim.SetBool("blink", true);
	}
}
