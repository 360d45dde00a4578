/*
 * Sets this object's Text to the localized "tutorial_msg_1" string at Start and on every language
 * change until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMsg1Text : MonoBehaviour
{

	void Start () {
		Localization.Instance.OnChangeLang += UpdateText;
		UpdateText();
	}

	public void OnDestroy() {
		Localization.Instance.OnChangeLang -= UpdateText;
	}

	void UpdateText() {
		GetComponent<Text>().text = Localization.GetText("tutorial_msg_1", Language.NULL);
	}
}
