using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Weapon upgrades bought (0 = none, MAX_LEVEL = fully upgraded), indexed by PlacementGrid weapon
/// type, and the upgrade buttons: each child with a WeaponButton upgrades that weapon for UPGRADE_COST
/// euros; its "level" Text child shows the level.
/// </summary>
public class UpgradesGUI : MonoBehaviour
{
	public const int MAX_LEVEL = 1;
	public const int UPGRADE_COST = 1;

	private int[] m_levels = new int[BaseWeapon.TYPE_COUNT];

	/// <summary>
	/// The level a weapon plays at: 1 as bought, 2 upgraded (the levels InitLevel knows).
	/// </summary>
	public int GetWeaponLevel(int _weaponType)
	{
		return m_levels[_weaponType] + 1;
	}

	public int[] GetWeaponLevels()
	{
		return (int[])m_levels.Clone();
	}

	public List<int> GetWeaponLevelsAsList()
	{
		return new List<int>(m_levels);
	}

	/// <summary>
	/// Levels from a save; weapons read their level in their own Start.
	/// </summary>
	public void SetWeaponLevels(List<int> _levels)
	{
		for(int i = 0; i < m_levels.Length; i++)
		{
			m_levels[i] = i < _levels.Count ? _levels[i] : 0;
		}
		UpdateButtonsLocks();
	}

	/// <summary>
	/// Sandbox: every weapon fully upgraded.
	/// </summary>
	public void SetWeaponLevelsToMax()
	{
		for(int i = 0; i < m_levels.Length; i++)
		{
			m_levels[i] = MAX_LEVEL;
		}
		UpdateButtonsLocks();
	}

	/// <summary>
	/// Upgrade button: one level up for UPGRADE_COST euros, if the weapon is open; the placed
	/// weapons of that type take the level at once and the levels are saved.
	/// </summary>
	public void UpgradeWeapon(int _weaponType)
	{
		if(!CanUpgrade(_weaponType) || PlayerMoney.GetEuros() < UPGRADE_COST)
		{
			return;
		}
		PlayerMoney.IncEuros(-UPGRADE_COST);
		m_levels[_weaponType]++;
		GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().UpdateWeaponslevel(_weaponType, GetWeaponLevel(_weaponType));
		GameSave.SetUpgrades(m_levels);
		GameSave.Save();
		UISounds.UpgradeWeapon();
		UpdateButtonsLocks();
	}

	private bool CanUpgrade(int _weaponType)
	{
		if(GameMode.GetInSandbox() || m_levels[_weaponType] >= MAX_LEVEL)
		{
			return false;
		}
		BuildingGUI buildingGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI();
		return buildingGUI.IsWeaponOpened(_weaponType);
	}

	/// <summary>
	/// A button can be pressed only for an open weapon below MAX_LEVEL.
	/// </summary>
	public void UpdateButtonsLocks()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			WeaponButton wb = child.GetComponent<WeaponButton>();
			if(wb == null)
			{
				continue;
			}
			Button button = child.GetComponent<Button>();
			if(button != null)
			{
				button.interactable = CanUpgrade(wb.m_weaponId);
			}
			Transform level = child.Find("level");
			if(level != null)
			{
				level.GetComponent<Text>().text = m_levels[wb.m_weaponId] + "/" + MAX_LEVEL;
			}
		}
	}
}
