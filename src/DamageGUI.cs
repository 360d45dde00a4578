/*
 * Health panel for the ragdoll's body parts. Init looks up the stat rows, the dummy figure's
 * animators and the labels once. UpdateStats then copies each part's current and maximum health
 * into its row, sets the matching dummy part's damage level, and shows the current total damage
 * and the record taken from HealthGUI. Update calls UpdateStats every frame in play mode, and
 * InitStats lets callers fill the panel once before that. Labels are refreshed on language change
 * through a subscription removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageGUI : MonoBehaviour 
{
    private DamageStat m_bodyStats;
    private DamageStat m_headStats;
    private DamageStat m_lHand0Stats;
    private DamageStat m_lHand1Stats;
    private DamageStat m_lLeg0Stats;
    private DamageStat m_lLeg1Stats;
    private DamageStat m_rHand0Stats;
    private DamageStat m_rHand1Stats;
    private DamageStat m_rLeg0Stats;
    private DamageStat m_rLeg1Stats;
    private Text m_currDamage;
    private Text m_recordDamage;
    private Text m_caption;
    private Text m_recordText;
    private Text m_currDamageText;
    private Ragdoll m_ragdoll;
    private Game m_game;
    private HealthGUI m_healthGUI;

    private Animator m_head;
    private Animator m_chest;
    private Animator m_hand_r_0Anim;
    private Animator m_hand_r_1Anim;
    private Animator m_hand_l_0Anim;
    private Animator m_hand_l_1Anim;
    private Animator m_but;
    private Animator m_leg_l_0Anim;
    private Animator m_leg_l_1Anim;
    private Animator m_leg_r_0Anim;
    private Animator m_leg_r_1Anim;

    float temp;

    /// <summary>
    /// Number of damage levels between full health and none, used by SetAnimVal.
    /// </summary>
    private const float STEPS_COUNT = 3;

	void Start () 
    {
        Init();
	}

    private bool m_inited = false;
    private void Init()
    {
        // Both Start and an early UpdateStats call can run Init, so the lookups happen only once.
        if (m_inited)
        {
            return;
        }
        m_inited = true;
        m_bodyStats = transform.Find("body_stats").gameObject.GetComponent<DamageStat>();
        m_headStats = transform.Find("head_stats").gameObject.GetComponent<DamageStat>();
        m_lHand0Stats = transform.Find("l_hand_0_stats").gameObject.GetComponent<DamageStat>();
        m_lHand1Stats = transform.Find("l_hand_1_stats").gameObject.GetComponent<DamageStat>();
        m_lLeg0Stats = transform.Find("l_leg_0_stats").gameObject.GetComponent<DamageStat>();
        m_lLeg1Stats = transform.Find("l_leg_1_stats").gameObject.GetComponent<DamageStat>();
        m_rHand0Stats = transform.Find("r_hand_0_stats").gameObject.GetComponent<DamageStat>();
        m_rHand1Stats = transform.Find("r_hand_1_stats").gameObject.GetComponent<DamageStat>();
        m_rLeg0Stats = transform.Find("r_leg_0_stats").gameObject.GetComponent<DamageStat>();
        m_rLeg1Stats = transform.Find("r_leg_1_stats").gameObject.GetComponent<DamageStat>();
        m_game = GameObject.Find("Game").gameObject.GetComponent<Game>();
        m_currDamage = transform.Find("damage_val").gameObject.GetComponent<Text>();
        m_recordDamage = transform.Find("record_val").gameObject.GetComponent<Text>();
        m_healthGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetHealthGUI();

        Transform dummy = transform.Find("dummy");
        m_head = dummy.Find("head").GetComponent<Animator>();
        m_chest = dummy.Find("chest").GetComponent<Animator>();
        m_hand_r_0Anim = dummy.Find("hand_r_0").GetComponent<Animator>();
        m_hand_r_1Anim = dummy.Find("hand_r_1").GetComponent<Animator>();

        m_hand_l_0Anim = dummy.Find("hand_l_0").GetComponent<Animator>();
        m_hand_l_1Anim = dummy.Find("hand_l_1").GetComponent<Animator>();

        m_but = dummy.Find("but").GetComponent<Animator>();

        m_leg_l_0Anim = dummy.Find("leg_l_0").GetComponent<Animator>();
        m_leg_l_1Anim = dummy.Find("leg_l_1").GetComponent<Animator>();

        m_leg_r_0Anim = dummy.Find("leg_r_0").GetComponent<Animator>();
        m_leg_r_1Anim = dummy.Find("leg_r_1").GetComponent<Animator>();

        m_caption = transform.Find("caption").gameObject.GetComponent<Text>();
        m_recordText = transform.Find("record_text").gameObject.GetComponent<Text>();
        m_currDamageText = transform.Find("damage_text").gameObject.GetComponent<Text>();
        Localization.Instance.OnChangeLang += UpdateText;
        // Moves the panel 40 units down; the m_inited guard keeps this shift from stacking.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 40, transform.localPosition.z);
        UpdateText();
    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    private void UpdateText()
    {
        m_caption.text = Localization.GetText("damage_stat_caption", Language.NULL);
        m_recordText.text = Localization.GetText("damage_record", Language.NULL);
        m_currDamageText.text = Localization.GetText("damage_curent", Language.NULL);
    }

	void Update () 
    {
        if (Game.state == Game.PLAY_MODE)
        {
            UpdateStats();
        }
	}

    private bool m_statsInited = false;
    public void InitStats()
    {
        // Does nothing once UpdateStats has run, whether through Update or an earlier call.
        if (!m_statsInited)
        {
            UpdateStats();
        }
    }

    public void UpdateStats()
    {
        m_statsInited = true;

        // Init runs here too because UpdateStats may be called from outside before Start.
        Init();
        // The ragdoll is fetched on each call; when there is none, only the record is updated.
        m_ragdoll = m_game.GetRagdoll();
        if (m_ragdoll)
        {
            m_rLeg0Stats.SetValues(m_ragdoll.GetCurrRLeg0Health(), m_ragdoll.GetRLeg0MaxHealth()); 
            m_rLeg1Stats.SetValues(m_ragdoll.GetCurrRLeg1Health(), m_ragdoll.GetRLeg1MaxHealth()); 
            m_lLeg0Stats.SetValues(m_ragdoll.GetCurrLLeg0Health(), m_ragdoll.GetLLeg0MaxHealth()); 
            m_lLeg1Stats.SetValues(m_ragdoll.GetCurrLLeg1Health(), m_ragdoll.GetLLeg1MaxHealth()); 
            m_headStats.SetValues(m_ragdoll.GetCurrHeadHealth(), m_ragdoll.GetHeadMaxHealth()); 
            m_bodyStats.SetValues(m_ragdoll.GetCurrBodyHealth(), m_ragdoll.GetBodyMaxHealth()); 
            // The l-hand rows take the ragdoll's R-hand values and the r-hand rows take the L-hand
            // values; the leg rows are not swapped this way.
            m_lHand0Stats.SetValues(m_ragdoll.GetCurrRHand0Health(), m_ragdoll.GetRHand0MaxHealth());
            m_lHand1Stats.SetValues(m_ragdoll.GetCurrRHand1Health(), m_ragdoll.GetRHand1MaxHealth());
            m_rHand0Stats.SetValues(m_ragdoll.GetCurrLHand0Health(), m_ragdoll.GetLHand0MaxHealth());
            m_rHand1Stats.SetValues(m_ragdoll.GetCurrLHand1Health(), m_ragdoll.GetLHand1MaxHealth());

            // Same pairing on the dummy: hand_r animators follow L-hand health and hand_l
            // animators follow R-hand health.
            SetAnimVal(m_hand_r_0Anim, m_ragdoll.GetCurrLHand0Health() / m_ragdoll.GetLHand0MaxHealth());
            SetAnimVal(m_hand_r_1Anim, m_ragdoll.GetCurrLHand1Health() / m_ragdoll.GetLHand1MaxHealth());
            SetAnimVal(m_hand_l_0Anim, m_ragdoll.GetCurrRHand0Health() / m_ragdoll.GetRHand0MaxHealth());
            SetAnimVal(m_hand_l_1Anim, m_ragdoll.GetCurrRHand1Health() / m_ragdoll.GetRHand1MaxHealth());
            SetAnimVal(m_head, m_ragdoll.GetCurrHeadHealth() / m_ragdoll.GetHeadMaxHealth());
            // Chest and but both follow body health.
            SetAnimVal(m_chest, m_ragdoll.GetCurrBodyHealth() / m_ragdoll.GetBodyMaxHealth());
            SetAnimVal(m_but, m_ragdoll.GetCurrBodyHealth() / m_ragdoll.GetBodyMaxHealth());
            SetAnimVal(m_leg_l_0Anim, m_ragdoll.GetCurrLLeg0Health() / m_ragdoll.GetLLeg0MaxHealth());
            SetAnimVal(m_leg_l_1Anim, m_ragdoll.GetCurrLLeg1Health() / m_ragdoll.GetLLeg1MaxHealth());
            SetAnimVal(m_leg_r_0Anim, m_ragdoll.GetCurrRLeg0Health() / m_ragdoll.GetRLeg0MaxHealth());
            SetAnimVal(m_leg_r_1Anim, m_ragdoll.GetCurrRLeg1Health() / m_ragdoll.GetRLeg1MaxHealth());
            // Damage values are truncated to whole numbers for display.
            m_currDamage.text = "" + (int)m_ragdoll.GetTotalDamage();
        }
        float recordDmg = m_healthGUI.GetRecordDamage();
        m_recordDamage.text = "" + (int)recordDmg;
    }

	private void SetAnimVal(Animator a, float val)
    {
        // Level = (int)(3 × (1 − health fraction)): full health gives 0, 0.5 gives 1, 0.2 gives 2
        // and zero gives 3; health below zero can give levels above 3.
        a.SetInteger("dmg_lvl", (int)(STEPS_COUNT * (1f - val)));
    }

    public void Reset()
    {

    }

}
