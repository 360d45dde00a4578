/*
 * Shows a combo caption over the ragdoll once enough damage lands in a short span. UpdateDamage
 * collects hit damage and opens the combo. Update runs the timers that expire the opening window
 * and later hide and reset the combo. LateUpdate picks the caption tier from the running total and
 * places the caption at the ragdoll's screen position. Caption words come from Localization and
 * are reloaded on language change, through a subscription made in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Combo : MonoBehaviour
{
    private float m_life;
    /// <summary>
    /// Grace period after the caption's life runs out; hits are ignored during it, and then
    /// everything resets.
    /// </summary>
    private float m_waitTime;
    private bool m_visible = false;
    private bool m_inWait = false;
    private Animator m_anim;
    private const int MIN_DAMAGE = 400;
    private float m_dmg;
    private float m_totalDamage;
    /// <summary>
    /// Damage summed in the current opening window; it must exceed MIN_DAMAGE to open a combo.
    /// </summary>
    private float m_currInitDamage;
    private const float INIT_DAMAGE_TIME_MAX = 0.5f;
    private float m_initDamageTime = INIT_DAMAGE_TIME_MAX;
    private float m_initDamage;
    private bool m_inInitDamage = true;

    private Camera m_cam;
    private Text m_text;
    private string m_srcText1 = string.Empty;
    private string m_srcText2 = string.Empty;
    private string m_srcText3 = string.Empty;
    private string m_srcText4 = string.Empty;
    private string m_srcText5 = string.Empty;
    private string m_comboText = string.Empty;
    /// <summary>
    /// Total last turned into a caption, so the caption and its life are rebuilt only when the
    /// total changes.
    /// </summary>
    private float _totalDamageInText = -1;
    private Ragdoll m_ragdoll;

	void Start () 
    {
        m_visible = false;
        m_text = transform.Find("Text").GetComponent<Text>();
        m_anim = GetComponent<Animator>();
        Localization.Instance.OnChangeLang += UpdateText;
        m_cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        UpdateText();
	}

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

	void Update () 
    {
	    if (m_visible)
        {
            m_life -= Time.deltaTime;
            // Once the life set by the caption tier runs out, the 2.5 second wait starts, and from
            // then on UpdateDamage drops hits.
            if (m_life < 0 && !m_inWait)
            {
                m_inWait = true;
                m_waitTime = 2.50f;
            }
            if (m_inWait)
            {
                m_waitTime -= Time.deltaTime;
                if (m_waitTime < 0)
                {
                    m_inWait = false;
                    m_visible = false;
                    m_dmg = 0; m_currInitDamage = 0; m_initDamageTime = INIT_DAMAGE_TIME_MAX;
                    m_totalDamage = 0;
                    m_anim.SetBool("visible", false);
                    m_inInitDamage = true;
                }
            }
        }
        // Opening damage counts only within fixed 0.5 second windows: hits of 250 and 200 in one
        // window sum to 450 and open a combo, but if the window expires between them the sum
        // restarts at 0.
        if (m_inInitDamage)
        {
            m_initDamageTime -= Time.deltaTime;
            if (m_initDamageTime < 0)
            {
                m_initDamageTime = INIT_DAMAGE_TIME_MAX;
                m_currInitDamage = 0;
            }
        }
	}

    void UpdateText() 
    {
        m_srcText1 = Localization.GetText("combo_1", Localization.currentLanguage).ToUpper();
        m_srcText2 = Localization.GetText("combo_2", Localization.currentLanguage).ToUpper();
        m_srcText3 = Localization.GetText("combo_3", Localization.currentLanguage).ToUpper();
        m_srcText4 = Localization.GetText("combo_4", Localization.currentLanguage).ToUpper();
        m_srcText5 = Localization.GetText("combo_5", Localization.currentLanguage).ToUpper();
    }

    public void UpdateDamage(float dmg)
    {
        if (m_inInitDamage)
        {
            m_currInitDamage += dmg;
        }
        if (m_inWait)
        {
            return;
        }
        // The ragdoll may not exist yet at Start, so it is looked up again here.
        if (m_ragdoll == null)
        {
            m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        }
        if (m_ragdoll && m_currInitDamage > MIN_DAMAGE)
        {
            // The hit that opens the combo is already in the opening damage.
            if (!m_inInitDamage)
            {
                m_dmg += dmg;
            }
            m_inInitDamage = false;
            // Example: a combo opened with 450, then a hit of 100, gives m_dmg 100 and a total of
            // 550.
            m_totalDamage = (int)(m_dmg + m_currInitDamage);
            if (!m_visible)
            {
                m_anim.SetBool("visible", true);
                m_visible = true;
                // The caption and its life are set now, before Update counts the life down.
                UpdateComboText();
            }
        }
    }

    private void UpdateComboText()
    {
        if (_totalDamageInText == m_totalDamage)
        {
            return;
        }
        _totalDamageInText = m_totalDamage;

        // Totals over 3200, 2400, 1600, 800 and 400 pick captions 5 down to 1. Each new total
        // resets m_life, so the combo lasts only while hits keep raising the total within 0.3,
        // 0.15 or 0.1 seconds, a shorter window at higher tiers.
        if (m_totalDamage > MIN_DAMAGE * 8)
        {
            m_comboText = m_totalDamage + " " + m_srcText5 + "!";
            m_life = 0.1f;
        }
        else if (m_totalDamage > MIN_DAMAGE * 6)
        {
            m_comboText = m_totalDamage + " " + m_srcText4 + "!";
            m_life = 0.1f;
        }
        else if (m_totalDamage > MIN_DAMAGE * 4)
        {
            m_comboText = m_totalDamage + " " + m_srcText3 + "!";
            m_life = 0.1f;
        }
        else if (m_totalDamage > MIN_DAMAGE * 2)
        {
            m_comboText = m_totalDamage + " " + m_srcText2 + "!";
            m_life = 0.15f;
        } 
        else if (m_totalDamage > MIN_DAMAGE)
        {
            m_comboText = m_totalDamage + " " + m_srcText1 + "!";
            m_life = 0.30f;
        }
    }

    void LateUpdate() 
    {
        UpdateComboText();
        // A caption is written once per change and then cleared.
        if (m_ragdoll == null || m_comboText == string.Empty)
        {
            return;
        }
        m_text.text = m_comboText;
        m_comboText = string.Empty;
        Vector3 p = m_cam.WorldToScreenPoint(m_ragdoll.GetPos());
        // Screen pixel (960, 540) maps to this transform's local origin.
        p.x -= 960;
        p.y -= 540;
        transform.localPosition = p;
    }
}
