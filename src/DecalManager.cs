using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaves blood and explosion marks in the lab. Each mark is a plain sprite object under this
/// manager, so DestroyAllBlood clears every mark of the round at once.
/// </summary>
public class DecalManager : MonoBehaviour {

	/// <summary>
	/// The oldest mark is removed once this many are on screen.
	/// </summary>
	const int MAX_DECALS = 300;
	const int SPLASH_DROPS = 3;
	const float DROP_STEP = 0.4f;
	const float DECAL_Z = 0.5f;
	const string DECAL_LAYER = "decals";

	[SerializeField]
	private Sprite m_bloodSprite;
	[SerializeField]
	private Sprite m_dropSprite;
	[SerializeField]
	private Sprite m_explosionSprite;
	[SerializeField]
	private Color m_explosionColor = new Color(0.1f, 0.1f, 0.1f, 0.8f);
	[SerializeField]
	private int m_sortingOrder = 1;

	private List<GameObject> m_decals = new List<GameObject>();

	void Awake()
	{
		// Marks are made in the game scene, so the manager outlives the scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// A blood stain at _pos, _size times the base size. With _needDrops, drops follow it along
	/// _dir; with _onlyDrops the stain itself is left out (a part pulled away, as in the black
	/// hole).
	/// </summary>
	public void SpawnAllBlood(Vector3 _pos, Vector3 _dir, float _size, bool _needDrops, bool _onlyDrops = false)
	{
		Color bloodColor = GetBloodColor();
		if (!_onlyDrops)
		{
			CreateDecal("blood", m_bloodSprite, _pos, _size, bloodColor);
		}
		if (_needDrops)
		{
			Vector3 dir = new Vector3(_dir.x, _dir.y, 0);
			if (dir.magnitude > 0)
			{
				dir.Normalize();
			}
			// Each drop lands further along the spray and is smaller than the one before.
			for (int i = 1; i <= SPLASH_DROPS; i++)
			{
				Vector3 pos = _pos + dir * (DROP_STEP * i * _size);
				CreateDecal("blood_drop", m_dropSprite, pos, _size * (0.6f - 0.15f * i), bloodColor);
			}
		}
	}

	/// <summary>
	/// A scorch mark where a rocket or barrel went off.
	/// </summary>
	public void SpawnExplotionDecal(Vector3 _pos, float _size)
	{
		CreateDecal("explosion_decal", m_explosionSprite, _pos, _size, m_explosionColor);
	}

	/// <summary>
	/// A small bite mark, set a little off _pos along _dir.
	/// </summary>
	public void SpawnMinigunBlood(Vector3 _pos, Vector3 _dir)
	{
		Vector3 dir = new Vector3(_dir.x, _dir.y, 0);
		if (dir.magnitude > 0)
		{
			dir.Normalize();
		}
		CreateDecal("minigun_blood", m_dropSprite, _pos + dir * 0.3f, 0.5f, GetBloodColor());
	}

	public void DestroyAllBlood()
	{
		for (int i = 0; i < m_decals.Count; i++)
		{
			if (m_decals[i] != null)
			{
				Destroy(m_decals[i]);
			}
		}
		m_decals.Clear();
	}

	/// <summary>
	/// Blood takes the colour of the current skin (red when no skin is set).
	/// </summary>
	private Color GetBloodColor()
	{
		if (SkinManager.instance != null && SkinManager.instance.skin != null)
		{
			return SkinManager.instance.skin.bloodColor;
		}
		return Color.red;
	}

	private GameObject CreateDecal(string _name, Sprite _sprite, Vector3 _pos, float _scale, Color _color)
	{
		GameObject decal = new GameObject();
		decal.name = _name;
		decal.layer = LayerMask.NameToLayer(DECAL_LAYER);
		decal.transform.SetParent(transform);
		decal.transform.position = new Vector3(_pos.x, _pos.y, DECAL_Z);
		decal.transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
		decal.transform.localScale = new Vector3(_scale, _scale, 1);

		SpriteRenderer sr = decal.AddComponent<SpriteRenderer>();
		sr.sprite = _sprite;
		sr.color = _color;
		sr.sortingOrder = m_sortingOrder;

		m_decals.Add(decal);
		if (m_decals.Count > MAX_DECALS)
		{
			if (m_decals[0] != null)
			{
				Destroy(m_decals[0]);
			}
			m_decals.RemoveAt(0);
		}
		return decal;
	}
}
