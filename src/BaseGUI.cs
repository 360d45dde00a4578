using UnityEngine;

/// <summary>
/// The always-shown part of the lab GUI: the achievement icons the story has revealed so far and
/// the sandbox label.
/// </summary>
public class BaseGUI : MonoBehaviour
{
	private GameObject m_achievements;
	private GameObject m_sandboxLabel;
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
		m_achievements = transform.Find("achievements").gameObject;
		m_sandboxLabel = transform.Find("sandbox_label").gameObject;
	}

	/// <summary>
	/// Takes a GameSave.A_* step: A_BEGINNING shows no achievement, A_FIRST_ACHIEVEMENT the first
	/// one, A_HALF the first half, A_ALL_ACHIEVEMENTS and A_TUTORIAL_COMPLETED all of them.
	/// </summary>
	public void SetVisibleAchievements(int _step)
	{
		Init();
		int count = m_achievements.transform.childCount;
		int visible = 0;
		switch(_step)
		{
			case GameSave.A_FIRST_ACHIEVEMENT:
				visible = Mathf.Min(1, count);
				break;
			case GameSave.A_HALF:
				visible = (count + 1) / 2;
				break;
			case GameSave.A_ALL_ACHIEVEMENTS:
			case GameSave.A_TUTORIAL_COMPLETED:
				visible = count;
				break;
		}
		for(int i = 0; i < count; i++)
		{
			m_achievements.transform.GetChild(i).gameObject.SetActive(i < visible);
		}
		m_achievements.SetActive(visible > 0);
	}

	public void ShowSendboxLabel()
	{
		Init();
		m_sandboxLabel.SetActive(true);
	}
}
