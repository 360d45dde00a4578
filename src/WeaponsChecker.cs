using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Room info check: lists, as one Text icon each, the weapons (or weapon levels) a room needs and
/// the player does not have yet. A room can be loaded when the list is empty.
/// </summary>
public class WeaponsChecker : MonoBehaviour
{
	private List<GameObject> m_icons = new List<GameObject>();
	private bool m_canBeLoaded = true;

	public bool CanBeLoaded()
	{
		return m_canBeLoaded;
	}

	/// <summary>
	/// Both arrays are indexed by weapon type: _opened what the player has, _used what the room
	/// places.
	/// </summary>
	public void UpdateIcons(bool[] _opened, bool[] _used)
	{
		ClearIcons();
		for(int i = 0; i < _used.Length; i++)
		{
			bool opened = i < _opened.Length && _opened[i];
			if(_used[i] && !opened)
			{
				AddIcon(i, GetWeaponName(i));
			}
		}
		m_canBeLoaded = m_icons.Count == 0;
	}

	/// <summary>
	/// Levels by weapon type: _current the player's, _needed the room's. A weapon the room has
	/// upgraded higher is listed with the level it needs.
	/// </summary>
	public void UpdateIconsFromLists(List<int> _current, List<int> _needed)
	{
		ClearIcons();
		for(int i = 0; i < _needed.Count; i++)
		{
			int current = i < _current.Count ? _current[i] : 0;
			if(_needed[i] > current)
			{
				AddIcon(i, GetWeaponName(i) + " " + _needed[i]);
			}
		}
		m_canBeLoaded = m_icons.Count == 0;
	}

	private string GetWeaponName(int _weaponType)
	{
		return GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().GetWeaponNameById(_weaponType);
	}

	private void AddIcon(int _weaponType, string _text)
	{
		GameObject icon = new GameObject();
		icon.name = "weapon_" + _weaponType;
		icon.transform.SetParent(transform);
		icon.AddComponent<Text>().text = _text;
		m_icons.Add(icon);
	}

	private void ClearIcons()
	{
		for(int i = 0; i < m_icons.Count; i++)
		{
			Destroy(m_icons[i]);
		}
		m_icons.Clear();
	}
}
