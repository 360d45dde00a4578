/*
 * Sets this object's Text to the localized "click_achievement_txt" string at Start and on every
 * language change until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMsg1_2Text : MonoBehaviour
{

	void Start () {
		Localization.Instance.OnChangeLang += UpdateText;
		UpdateText();
	}

	public void OnDestroy() {
		Localization.Instance.OnChangeLang -= UpdateText;
	}

	void Update () {
	}

	void UpdateText() {
		GetComponent<Text>().text = Localization.GetText("click_achievement_txt", Language.NULL);
	}
}
