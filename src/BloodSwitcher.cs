/*
 * Swaps the blood sprite on a child SpriteRenderer to match the skin SkinManager reports, each
 * time the object is enabled.
 */
using UnityEngine;


public class BloodSwitcher : MonoBehaviour
{
    [SerializeField]
    private Sprite m_dummyBlood;

    [SerializeField]
    private Sprite m_zombiBlood;

	[SerializeField]
    private Sprite m_robotBlood;

    private SpriteRenderer m_spriteRenderer;

    private SkinEnum m_currentSkin;

    private void Awake()
    {
        m_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void OnEnable()
    {
        ChangeBlood();
    }

    /// <summary>
    /// Returns early when the skin matches the one stored last time. m_currentSkin starts at the
    /// enum's default value, so if that is the active skin on first enable, the scene's sprite
    /// stays.
    /// </summary>
    private void ChangeBlood()
    {
        if( m_currentSkin == SkinManager.instance.skinType ) { return; }

        m_currentSkin = SkinManager.instance.skinType;

        switch( m_currentSkin )
        {
            case SkinEnum.Dummy:
                m_spriteRenderer.sprite = m_dummyBlood;
                break;

            case SkinEnum.Zombi:
                m_spriteRenderer.sprite = m_zombiBlood;
                break;

			case SkinEnum.Robot:
                m_spriteRenderer.sprite = m_robotBlood;
                break;
        }
    }

    private void OnDisable()
    {
    }
}
