/*
 * Re-skins the three renderers of the hook blood animation each frame after animation has run,
 * using the current skin's sprites.
 */
using System.Collections.Generic;
using UnityEngine;

using MilitaryMen;

public class MacealityBloodSwitcher : MonoBehaviour
{
    List<Sprite> m_sprites;

    SpriteRenderer m_blood0;
    SpriteRenderer m_blood1;
    SpriteRenderer m_blood2;

    string m_currSpriteName = string.Empty;

	void Start ()
    {
        m_sprites = SkinManager.instance.skin.GetMacealityBlood();

        m_blood0 = transform.Find( "hookality_blood_animation" ).Find( "hook_blood" ).GetComponent<SpriteRenderer>();
        m_blood1 = transform.Find( "hookality_blood_animation" ).Find( "hook_blood1" ).GetComponent<SpriteRenderer>();
        m_blood2 = transform.Find( "hookality_blood_animation" ).Find( "hook_blood2" ).GetComponent<SpriteRenderer>();

    }

    private void LateUpdate()
    {
        // update skin blood
        m_currSpriteName = m_blood2.sprite.name;

        // The animated sprite's name must end in a digit, and that digit minus 2 picks the skin
        // sprite: a name ending in 5 gives index 3. A name that does not end in a digit makes
        // int.Parse throw.
        int number = int.Parse( m_currSpriteName[m_currSpriteName.Length - 1].ToString() );

        m_blood2.sprite = m_sprites[number - 2];

        // The other two renderers take the last and second-to-last skin sprites.
        m_blood0.sprite = m_sprites[m_sprites.Count - 1];
        m_blood1.sprite = m_sprites[m_sprites.Count - 2];
    }
}
