using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One ragdoll skin, filled in the SkinManager's list: the sprites of every part for each damage
/// level, the wound sprites, the emotions of the head, the blood colour and the fatality blood.
/// Part sprites are kept part by part: part p at level l is entry p * levels + l.
/// </summary>
[Serializable]
public class Skin
{
	public SkinEnum type;

	// Icon shown in the popup when the skin opens.
	public GameObject skin;

	public Color bloodColor = Color.red;

	// Head sprites, indexed by RagdollHead.state.
	public List<Sprite> emotions = new List<Sprite>();

	// Body sprites by damage level (RagdollPart.damageLvl).
	public int levels = 4;
	public List<Sprite> sprites = new List<Sprite>();

	// Bullet and blade wounds by wound level (from 0), fire by part.
	public int woundLevels = 3;
	public List<Sprite> bulletSprites = new List<Sprite>();
	public List<Sprite> bladeSprites = new List<Sprite>();
	public List<Sprite> fireSprites = new List<Sprite>();

	// The saw's bloody blades, two variants.
	public List<Sprite> sawSprites0 = new List<Sprite>();
	public List<Sprite> sawSprites1 = new List<Sprite>();

	// Fatality blood.
	public List<Sprite> brokenBladeSprites = new List<Sprite>();
	public List<Sprite> macealityBlood = new List<Sprite>();
	public Sprite spikalityWord;

	public Sprite GetSprite(int _part, int _lvl)
	{
		return GetPartSprite(sprites, levels, _part, _lvl);
	}

	public Sprite GetBulletSprite(int _part, int _lvl)
	{
		return GetPartSprite(bulletSprites, woundLevels, _part, _lvl);
	}

	public Sprite GetBladeSprite(int _part, int _lvl)
	{
		return GetPartSprite(bladeSprites, woundLevels, _part, _lvl);
	}

	public Sprite GetFireSprite(int _part, int _lvl)
	{
		return GetPartSprite(fireSprites, 1, _part, _lvl);
	}

	public List<Sprite> GetBrokenBladeSprites()
	{
		return brokenBladeSprites;
	}

	public List<Sprite> GetMacealityBlood()
	{
		return macealityBlood;
	}

	public IEnumerable<Sprite> GetSawSprites(int _variant)
	{
		return _variant == 0 ? sawSprites0 : sawSprites1;
	}

	public Sprite GetSpikalityWord()
	{
		return spikalityWord;
	}

	/// <summary>
	/// Levels past the last one show the last sprite of the part.
	/// </summary>
	private Sprite GetPartSprite(List<Sprite> _list, int _levels, int _part, int _lvl)
	{
		int lvl = Mathf.Min(_lvl, _levels - 1);
		if(lvl < 0) {
			lvl = 0;
		}
		return _list[_part * _levels + lvl];
	}
}
