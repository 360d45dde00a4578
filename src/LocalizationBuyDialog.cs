/*
 * Fills four child Text labels of the buy dialog with localized strings and refreshes them
 * whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationBuyDialog : MonoBehaviour
{
	Text m_headText;
	Text m_buyText;
	Text m_adsText;
	Text m_playText;
	// Use this for initialization
	void Start ()
	{
		// UpdateText runs once at the end of Start, after the labels are found, and again on each
		// language change.
		Localization.Instance.OnChangeLang += UpdateText;
		
		m_headText 		= transform.Find("text").GetComponent<Text>();
		m_buyText 		= transform.Find("buyHolder/buy/Text").GetComponent<Text>();
		m_adsText 		= transform.Find("adsHolder/ads/Text").GetComponent<Text>();
		m_playText 		= transform.Find("playHolder/play/Text").GetComponent<Text>();
		
		UpdateText();
	}

	private void UpdateText()
	{
		m_headText.text 	= Localization.GetText("buy_dialog_description", Localization.currentLanguage);
		m_buyText.text      = Localization.GetText("buy_full_version", Localization.currentLanguage);
		m_adsText.text      = Localization.GetText("ads", Localization.currentLanguage);
		m_playText.text     = Localization.GetText("del_weapon", Localization.currentLanguage);
	}

	void OnDestroy()
	{
		// Unsubscribing keeps the localization instance from calling into a destroyed dialog.
		Localization.Instance.OnChangeLang -= UpdateText;
	}
}
