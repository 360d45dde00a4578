using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The round's damage bar across the top: the damage done against the ragdoll's total health, the
/// record mark, the weapons' ammo left, the combo caption and the new-record popup. A new record
/// is saved and paid at once; the popup shows when the round ends.
/// </summary>
public class HealthGUI : MonoBehaviour
{
	/// <summary>
	/// Width of the damage bar in canvas units; the bar's holder has its origin at the left end.
	/// </summary>
	public const float BAR_WIDTH = 1800f;

	private Transform m_damageBar;
	private Transform m_recordMark;
	private GameObject m_weaponsBar;
	private Transform m_weaponsBarFill;
	private DamageRecord m_recordPopup;
	private Combo m_combo;
	private bool m_inited = false;

	private Ragdoll m_ragdoll;
	private int m_record = 0;
	private float m_lastDamage = 0f;
	private bool m_roundEnded = false;
	private bool m_newRecord = false;
	private int m_roundMoney = 0;
	/// <summary>
	/// Set when a loaded record has to become the payout baseline; that needs the ragdoll's total
	/// health, so it waits for Init.
	/// </summary>
	private bool m_needMoneyBaseline = false;

	private void Awake()
	{
		Find();
	}

	private void Find()
	{
		if(m_inited)
		{
			return;
		}
		m_inited = true;
		Transform holder = transform.Find("damage_bar");
		m_damageBar = holder.Find("bar");
		m_recordMark = holder.Find("record");
		// The popup's x is measured along the bar, so it sits in the bar's holder.
		m_recordPopup = holder.Find("DamageRecord").GetComponent<DamageRecord>();
		m_weaponsBar = transform.Find("weapons_bar").gameObject;
		m_weaponsBarFill = m_weaponsBar.transform.Find("bar");
		// The combo caption places itself in canvas units, so it is the Canvas's own child.
		m_combo = transform.parent.Find("Combo").GetComponent<Combo>();
	}

	/// <summary>
	/// A new ragdoll: the bar starts empty for it.
	/// </summary>
	public void Init(Ragdoll _ragdoll)
	{
		Find();
		m_ragdoll = _ragdoll;
		m_lastDamage = 0f;
		m_roundEnded = false;
		m_newRecord = false;
		m_roundMoney = 0;
		if(m_needMoneyBaseline)
		{
			m_needMoneyBaseline = false;
			PlayerMoney.SetCurrRecordMoneyPrc(GetDamagePrc(m_record));
		}
		UpdateBars(0f, 1f);
	}

	/// <summary>
	/// The ragdoll is about to be destroyed.
	/// </summary>
	public void Stop()
	{
		m_ragdoll = null;
		m_newRecord = false;
		m_roundMoney = 0;
		UpdateBars(0f, 1f);
	}

	private void Update()
	{
		if(m_ragdoll == null || Game.state != Game.PLAY_MODE)
		{
			return;
		}

		float total = m_ragdoll.GetTotalDamage();
		if(total > m_lastDamage)
		{
			m_combo.UpdateDamage(total - m_lastDamage);
			m_lastDamage = total;
		}

		if((int)total > m_record)
		{
			m_record = (int)total;
			m_newRecord = true;
			GameMode.UpdateDamageRecord(m_record);
			int money = PlayerMoney.GiveMoneyForDamageRecord(GetDamagePrc(m_record));
			if(!GameMode.GetInSandbox())
			{
				m_roundMoney += money;
			}
		}

		UpdateBars(GetDamagePrc(total), GetAmmoPrc());

		// The round is over once the ragdoll is dead or every weapon has spent its ammo.
		if(!m_roundEnded && (m_ragdoll.isDead() || GetAmmoPrc() <= 0f))
		{
			m_roundEnded = true;
			if(m_newRecord)
			{
				ShowNewRecord(m_roundMoney);
			}
			Game.instance.RoundEnd();
		}
	}

	private float GetDamagePrc(float _damage)
	{
		float max = m_ragdoll != null ? m_ragdoll.GetTotalMaxHealth() : 0f;
		if(max <= 0f)
		{
			return 0f;
		}
		return _damage / max;
	}

	/// <summary>
	/// The ammo left by all weapons that use ammo; 1 when there is none such, so it never ends a
	/// round by itself then.
	/// </summary>
	private float GetAmmoPrc()
	{
		int ammo = 0;
		int maxAmmo = 0;
		List<GameObject> objects = Game.instance.placementGrid.GetObjects();
		for(int i = 0; i < objects.Count; i++)
		{
			BaseWeapon w = objects[i].GetComponent<BaseWeapon>();
			if(w != null && w.m_maxAmmo > 0)
			{
				ammo += Mathf.Max(0, w.m_ammo);
				maxAmmo += w.m_maxAmmo;
			}
		}
		if(maxAmmo == 0)
		{
			return 1f;
		}
		return (float)ammo / maxAmmo;
	}

	private void UpdateBars(float _damagePrc, float _ammoPrc)
	{
		m_damageBar.localScale = new Vector3(Mathf.Min(1f, _damagePrc), 1f, 1f);
		float recordPrc = Mathf.Min(1f, GetDamagePrc(m_record));
		m_recordMark.localPosition = new Vector3(recordPrc * BAR_WIDTH, m_recordMark.localPosition.y, m_recordMark.localPosition.z);
		m_weaponsBarFill.localScale = new Vector3(_ammoPrc, 1f, 1f);
	}

	private void ShowNewRecord(int _money)
	{
		float x = Mathf.Min(1f, GetDamagePrc(m_record)) * BAR_WIDTH;
		m_recordPopup.SetXPos(x, _money);
		if(UISounds.instance != null)
		{
			UISounds.instance.NewRecord();
		}
	}

	public int GetRecordDamage()
	{
		return m_record;
	}

	/// <summary>
	/// Sets the record (a loaded one or a new one). _showPopup shows the new-record popup;
	/// _asMoneyBaseline makes it the point later record payouts count from, so a loaded record
	/// is not paid again.
	/// </summary>
	public void SetRecordDamage(int _record, bool _showPopup, bool _asMoneyBaseline)
	{
		Find();
		m_record = _record;
		if(_asMoneyBaseline)
		{
			if(m_ragdoll != null)
			{
				PlayerMoney.SetCurrRecordMoneyPrc(GetDamagePrc(m_record));
			}
			else
			{
				m_needMoneyBaseline = true;
			}
		}
		if(_showPopup)
		{
			ShowNewRecord(0);
		}
	}

	/// <summary>
	/// The sandbox does without the ammo bar.
	/// </summary>
	public void HideWeaponsBar()
	{
		Find();
		m_weaponsBar.SetActive(false);
	}
}
