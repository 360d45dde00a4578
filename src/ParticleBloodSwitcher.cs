/*
 * On enable, sets the particle start colour to the current skin's blood colour, and does nothing
 * if the manager or its skin is missing.
 */
using UnityEngine;


public class ParticleBloodSwitcher : MonoBehaviour
{

	private SkinEnum m_currentSkin;
    private bool m_onAwake;

	private void OnEnable()
    {
        ChangeColor();
	}

    private void ChangeColor()
    {
        if( SkinManager.instance == null || SkinManager.instance.skin == null ) { return; }

        m_currentSkin = SkinManager.instance.skinType;

        ParticleSystem.MainModule psMain = GetComponent<ParticleSystem>().main;
        psMain.startColor = SkinManager.instance.skin.bloodColor;
    }
}
