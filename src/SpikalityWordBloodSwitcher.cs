/*
 * Each LateUpdate copies the current skin's spikality word sprite into the nested blood sprite
 * renderer.
 */
using UnityEngine;

public class SpikalityWordBloodSwitcher : MonoBehaviour
{
	private SpriteRenderer m_bloodSprite;

	private void Start()
	{
		m_bloodSprite = transform.Find("spikality_word_animation").Find("text").Find("blood").GetComponent<SpriteRenderer>();
	}
	
	private void LateUpdate()
	{
		m_bloodSprite.sprite = SkinManager.instance.skin.GetSpikalityWord();
	}
}
