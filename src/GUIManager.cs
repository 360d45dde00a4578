using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On "Canvas": finds the lab's GUI panels among its children and hands them out, switches
/// between the building and the round GUI, and runs the tutorial holder, the weapon price label
/// and the sandbox-open popup.
/// </summary>
public class GUIManager : MonoBehaviour
{
	public const int GUI_BUILDING = 1;
	public const int GUI_INGAME = 2;

	private BuildingGUI m_buildingGUI;
	private HealthGUI m_healthGUI;
	private UpgradesGUI m_upgradesGUI;
	private BaseGUI m_baseGUI;
	private IngameGUI m_ingameGUI;
	private DamageGUI m_damageGUI;
	private TotalAchievementsProgress m_achievementProgress;
	private GameObject m_tutorialHolder;
	private GameObject m_sandboxOpen;
	private GameObject m_weaponPrice;
	private Text m_weaponPriceText;
	private bool m_found = false;

	private void Awake()
	{
		FindPanels();
	}

	/// <summary>
	/// Fixed child names; the getters call this too, since other objects' Start may come first.
	/// </summary>
	private void FindPanels()
	{
		if(m_found)
		{
			return;
		}
		m_found = true;
		m_buildingGUI = transform.Find("BuildingGUI_mobile").GetComponent<BuildingGUI>();
		m_healthGUI = transform.Find("HealthGUI").GetComponent<HealthGUI>();
		m_upgradesGUI = transform.Find("UpgradesGUI").GetComponent<UpgradesGUI>();
		m_baseGUI = transform.Find("BaseGUI").GetComponent<BaseGUI>();
		m_achievementProgress = transform.Find("BaseGUI").Find("total_progress").GetComponent<TotalAchievementsProgress>();
		m_ingameGUI = transform.Find("IngameGUI").GetComponent<IngameGUI>();
		m_damageGUI = transform.Find("DamageGUI").GetComponent<DamageGUI>();
		m_tutorialHolder = transform.Find("TutorialHolder").gameObject;
		m_sandboxOpen = transform.Find("SandboxOpen").gameObject;
		m_weaponPrice = transform.Find("WeaponPrice").gameObject;
		m_weaponPriceText = m_weaponPrice.transform.Find("text").GetComponent<Text>();
	}

	/// <summary>
	/// Called once by Game.Start: the building GUI is set up and shown.
	/// </summary>
	public void Init()
	{
		FindPanels();
		m_buildingGUI.Init();
		m_weaponPrice.SetActive(false);
		m_sandboxOpen.SetActive(false);
		m_tutorialHolder.SetActive(false);
		ShowGUI(GUI_BUILDING);
	}

	/// <summary>
	/// GUI_BUILDING shows the building panel, GUI_INGAME the round's panel.
	/// </summary>
	public void ShowGUI(int _mode)
	{
		FindPanels();
		m_buildingGUI.gameObject.SetActive(_mode == GUI_BUILDING);
		m_upgradesGUI.gameObject.SetActive(_mode == GUI_BUILDING);
		m_ingameGUI.gameObject.SetActive(_mode == GUI_INGAME);
		if(_mode == GUI_INGAME)
		{
			m_ingameGUI.HideStopButton();
		}
		HideWeaponPrice();
	}

	/// <summary>
	/// The round starts (the ragdoll drops); the stop button waits for the weapons.
	/// </summary>
	public void StartGame()
	{
		ShowGUI(GUI_INGAME);
	}

	public BuildingGUI GetBuildingGUI()
	{
		FindPanels();
		return m_buildingGUI;
	}

	public HealthGUI GetHealthGUI()
	{
		FindPanels();
		return m_healthGUI;
	}

	public UpgradesGUI GetUpgradesGUI()
	{
		FindPanels();
		return m_upgradesGUI;
	}

	public TotalAchievementsProgress GetAchievementProgress()
	{
		FindPanels();
		return m_achievementProgress;
	}

	public BaseGUI GetBaseGUI()
	{
		FindPanels();
		return m_baseGUI;
	}

	public IngameGUI GetIngameGUI()
	{
		FindPanels();
		return m_ingameGUI;
	}

	public void InitDamageStats()
	{
		FindPanels();
		m_damageGUI.InitStats();
	}

	public void UpdateDamageStats()
	{
		FindPanels();
		m_damageGUI.UpdateStats();
	}

	/// <summary>
	/// After a round the total achievement bar shows what the round completed (story only).
	/// </summary>
	public void ResetAchievements()
	{
		FindPanels();
		if(!GameMode.GetInSandbox())
		{
			m_achievementProgress.UpdateProgress();
		}
	}

	#region tutorial

	/// <summary>
	/// Shows (or hides) the tutorial holder at the saved step. There is no tutorial in sandbox.
	/// </summary>
	public void CreateTutorial(bool _show)
	{
		FindPanels();
		if(GameMode.GetInSandbox())
		{
			return;
		}
		m_tutorialHolder.SetActive(_show);
		if(_show)
		{
			SetTutorialStage(GameSave.GetTutorialProgress());
		}
	}

	/// <summary>
	/// Shows the message of the step: the holder's child "stage_N" is the only one active. A
	/// placed mine (MINE_PLACED) moves on to READY_TO_LAUNCH_WEAPONS at once, which is saved and
	/// shows the start button; before it the start button is hidden. Steps on reveal more
	/// achievements, as GameSave.LoadLabStory does. From COMPLETED on the holder is hidden.
	/// </summary>
	public void SetTutorialStage(int _stage)
	{
		FindPanels();
		if(GameMode.GetInSandbox())
		{
			return;
		}
		if(_stage == TutorialState.MINE_PLACED)
		{
			_stage = TutorialState.READY_TO_LAUNCH_WEAPONS;
			GameSave.SetTutorialProgress(_stage);
			m_buildingGUI.ShowStartGame();
		}
		else if(_stage < TutorialState.READY_TO_LAUNCH_WEAPONS)
		{
			m_buildingGUI.HideStartGame();
		}

		if(_stage >= TutorialState.ACHIEVEMENTS_INFO)
		{
			m_baseGUI.SetVisibleAchievements(GameSave.A_TUTORIAL_COMPLETED);
		}
		else if(_stage >= TutorialState.READY_TO_LAUNCH_WEAPONS)
		{
			m_baseGUI.SetVisibleAchievements(GameSave.A_HALF);
		}

		if(_stage >= TutorialState.COMPLETED)
		{
			m_tutorialHolder.SetActive(false);
			return;
		}
		Transform holder = m_tutorialHolder.transform;
		for(int i = 0; i < holder.childCount; i++)
		{
			Transform child = holder.GetChild(i);
			child.gameObject.SetActive(child.name == "stage_" + _stage);
		}
	}

	/// <summary>
	/// The next button of the read-only steps (5 to ACHIEVEMENTS_INFO).
	/// </summary>
	public void NextTutorialStage()
	{
		int stage = GameSave.GetTutorialProgress() + 1;
		GameSave.SetTutorialProgress(stage);
		SetTutorialStage(stage);
		GameSave.Save();
	}

	public void HideTutorialHolder()
	{
		FindPanels();
		m_tutorialHolder.SetActive(false);
	}

	#endregion

	public void ShowSandboxOpen()
	{
		FindPanels();
		m_sandboxOpen.SetActive(true);
	}

	#region weapon price

	/// <summary>
	/// The price label next to the weapon being dragged; weapons are free in sandbox, so no label.
	/// </summary>
	public void ShowWeaponPrice(int _cost)
	{
		FindPanels();
		if(GameMode.GetInSandbox())
		{
			return;
		}
		m_weaponPriceText.text = "$" + _cost;
		m_weaponPrice.SetActive(true);
	}

	public void HideWeaponPrice()
	{
		FindPanels();
		m_weaponPrice.SetActive(false);
	}

	/// <summary>
	/// Puts the label at the weapon's corner: the offset is flipped with the weapon's x scale and
	/// turned with it, then the world point is taken to canvas units (a 1920x1080 canvas centred
	/// on the screen).
	/// </summary>
	public void UpdateWeaponPricePos(Vector3 _pos, Vector3 _origOffset, float _scaleX, float _angleZ)
	{
		FindPanels();
		Vector3 offset = new Vector3(_origOffset.x * Mathf.Sign(_scaleX), _origOffset.y, 0f);
		offset = Quaternion.AngleAxis(_angleZ, Vector3.forward) * offset;
		Vector3 p = Camera.main.WorldToScreenPoint(_pos + offset);
		p.x -= 960;
		p.y -= 540;
		p.z = 0f;
		m_weaponPrice.transform.localPosition = p;
	}

	#endregion
}
