/*
 * Each LateUpdate sets this object's sprites from the current skin: for a ragdoll part, the body
 * sprite by part type and damage level plus bullet, blade and fire overlays; for a door
 * decoration, one fixed part sprite.
 */
using UnityEngine;

public class SkinSwitcher : MonoBehaviour
{
	[SerializeField]
	private bool m_animInDoor;

	[SerializeField]
	private int m_animDoorPartType = -1;

	private Skin m_skin;
	private RagdollPart m_part;

	private SpriteRenderer m_spriteRenderer;
	private SpriteRenderer m_spriteRendererBullet;
	private SpriteRenderer m_spriteRendererBlade;
	private SpriteRenderer m_spriteRendererFire;

	private RagdollHead m_ragdollHead;

	private bool m_needSwitchEmotion;

	private void Start()
	{
		m_part = GetComponent<RagdollPart>();
		m_spriteRenderer = GetComponent<SpriteRenderer>();

		m_ragdollHead = GetComponent<RagdollHead>();
	
		// Door decorations have no overlay children, so only ragdoll parts look them up.
		if(!m_animInDoor)
		{
			m_spriteRendererBlade = transform.Find("blades").GetComponent<SpriteRenderer>();
			m_spriteRendererBullet = transform.Find("bullets").GetComponent<SpriteRenderer>();
			m_spriteRendererFire = transform.Find("fire_img").GetComponent<SpriteRenderer>();
		}
	}

	public void SetSkin(Skin _skin)
	{
		m_skin = _skin;
	}

	public void NeedSwitchEmotion(int _val)
	{
		// Only 0 and 1 change the flag; any other value leaves it as it is.
		if(_val == 0)
			m_needSwitchEmotion = false;

		if(_val == 1)
			m_needSwitchEmotion = true;
	}

	private void SwitchPart()
	{
		int _damageLvl = m_part.damageLvl;

		// An undamaged head can show the emotion sprite picked by the head's state in place of its
		// plain sprite.
		if(m_part.GetPartType() == (int)BODY_PART.Head && _damageLvl == 0) //head
		{
			if(m_needSwitchEmotion)
			{
				m_spriteRenderer.sprite = m_skin.emotions[m_ragdollHead.state];
			}
			else
			{
				m_spriteRenderer.sprite = m_skin.GetSprite(m_part.GetPartType(), _damageLvl);
			}
		}
		else
		{
			if(Game.instance.GetRagdoll().isInAcidInFatality)
			{
				// During the acid fatality, parts of types 6, 7 and 8 keep whatever sprite they
				// already show.
				if(m_part.GetPartType() == 6 || m_part.GetPartType() == 7 || m_part.GetPartType() == 8)
					return;
				
				m_spriteRenderer.sprite = m_skin.GetSprite(m_part.GetPartType(), _damageLvl);
			}
			else
			{
				m_spriteRenderer.sprite = m_skin.GetSprite(m_part.GetPartType(), _damageLvl);
			}
		}
	}

	private void SwitchDamageSprite()
	{
		int _bullDamageLvl = m_part.bulletDamageLvl;
		int _bladeDamageLvl = m_part.bladeDamageLvl;

		// Damage levels count from 1 with 0 meaning none, so level 2 takes sprite 1; at 0 the
		// overlay keeps its previous sprite.
		if(_bullDamageLvl > 0)
			m_spriteRendererBullet.sprite = m_skin.GetBulletSprite(m_part.GetPartType(), _bullDamageLvl-1);

		if(_bladeDamageLvl > 0)
			m_spriteRendererBlade.sprite = m_skin.GetBladeSprite(m_part.GetPartType(), _bladeDamageLvl-1);

		m_spriteRendererFire.sprite = m_skin.GetFireSprite(m_part.GetPartType(), 0);
	}

	private void SwitchInDoor()
	{
		m_spriteRenderer.sprite = m_skin.GetSprite(m_animDoorPartType, 0);
	}

	private void LateUpdate()
	{
		if(!m_animInDoor)
		{
			// A part in shock keeps its sprites unchanged for that frame.
			if(!m_part.inShock)
			{
				SwitchPart();
				SwitchDamageSprite();
			}
		}

		if(m_animInDoor)
			SwitchInDoor();
	}
}
