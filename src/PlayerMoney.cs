/*
 * Keeps the player's dollar and euro balances in static fields that other scripts read and change
 * through static methods. A single instance resets them on Start, survives scene loads, and
 * watches typed text for cheat phrases. Damage rewards are paid in steps: the amount already paid
 * for the current damage record is stored, and each call credits only the difference.
 */
using UnityEngine;

public class PlayerMoney : MonoBehaviour {
	const float MONEY_DIFFICULTY_MULTIPLER = 1.875f;
	const int MONEY_FOR_DAMAGE = 3000;
    private static int m_dollars = 0;
    private static int m_euros;
    private static int m_currDamageMoney;

    /////////////////////////////////////////////////// CHEATS
    const int CHEAT_MAX_SIZE = 15;
    private string m_cheatCode = string.Empty;
    /////////////////////////////////////////////////// CHEATS
    

	void Start () {
        ResetMoney();
        DontDestroyOnLoad(this);
	}

    void Update()
    {
        if (Input.anyKeyDown)
        {
            m_cheatCode += Input.inputString;
            if (m_cheatCode.Length > CHEAT_MAX_SIZE)
            {
                // Keeps only the last 15 typed characters; at 17 characters the first 2 are
                // dropped. The longest phrase has 13 characters, so it still fits.
                m_cheatCode = m_cheatCode.Remove(0, m_cheatCode.Length - CHEAT_MAX_SIZE);
            }
            if (m_cheatCode.Contains("givemeeuro"))
            {
                IncEuros(1);
                m_cheatCode = string.Empty;
            }
            if (m_cheatCode.Contains("givemedollars"))
            {
                IncDollars(5000);
                m_cheatCode = string.Empty;
            }
            if (m_cheatCode.Contains("killdummy"))
            {
                // Only a lab scene has a fatality manager.
                if (GameObject.Find("FatalityManager"))
                    GameObject.Find("FatalityManager").GetComponent<FatalityManager>().AttackRagdoll();
                m_cheatCode = string.Empty;
            }
        }
    }

    public static bool CanBuy(int val)
    {
        // A price equal to the balance passes, so 75 dollars can buy a 75 item.
        if (m_dollars- val >= 0)
            return true;
        return false;
    }

    public static void Buy(int val)
    {
        // Does not check the balance; call CanBuy first to keep it from going negative.
        m_dollars -= val;
    }

    public static int GetDollars()
    {
        return m_dollars;
    }

    public static void ResetDollars()
    {
        m_dollars = 75;
    }

    public static void ZeroEuros()
    {
        m_euros = 0;
    }

    public static int GetEuros()
    {
        return m_euros;
    }

    public static void IncEuros(int val)
    {
        m_euros += val;
    }

    public static void IncDollars(int val)
    {
        // In sandbox mode dollars from any source, including cheats and damage rewards, are not
        // added.
        if(!GameMode.GetInSandbox())
            m_dollars += val;
    }

    public static void LoadMoney(int dollars, int euros)
    {
        m_dollars = dollars;
        m_euros = euros;
    }

    public static int GiveMoneyForDamageRecord(float totalDamagePrc)
    {
        // Clamps the record to the range 0 to 1, so at most 3000 dollars are paid per record.
        if (totalDamagePrc > 1)
            totalDamagePrc = 1;
        if (totalDamagePrc < 0)
            totalDamagePrc = 0;

        int totalMoneyForCurrRecordPrc = (int)(MONEY_FOR_DAMAGE * totalDamagePrc);
        // Example: 900 was paid at 0.3, and a new value of 0.5 gives 1500, so 600 is paid. A lower
        // value gives a negative amount and takes dollars back.
        int receivedMoney = totalMoneyForCurrRecordPrc - m_currDamageMoney;
        // The baseline is updated even in sandbox, when IncDollars adds nothing.
        m_currDamageMoney = totalMoneyForCurrRecordPrc;
        IncDollars(receivedMoney);
        return receivedMoney;
    }

    public static void SetCurrRecordMoneyPrc(float prc)
    {
        // Sets the baseline used by GiveMoneyForDamageRecord without paying anything; prc is not
        // clamped here.
        m_currDamageMoney = (int)(MONEY_FOR_DAMAGE * prc);
    }

    public static void ResetMoney()
    {
        m_euros = 0;
        m_dollars = 75;
    }

}
