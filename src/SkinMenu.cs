/*
 * Drives the helmet and skin picker menu: hovering a button moves a pointer highlight onto it,
 * clicking moves a selection marker, and SelectHelmet applies the chosen helmet and skin through
 * HelmetManager and SkinManager. Buttons are named by number, helmet buttons by helmet index and
 * skin buttons by SkinEnum value, and those names are parsed back to ids. Locked entries are drawn
 * black and ignore hover and clicks. While the menu is shown the PlacementGrid ignores selection,
 * and hiding the menu lifts that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinMenu : MonoBehaviour
{
	[SerializeField]
	private Sprite m_skinSelectedSpritePref;

    [SerializeField]
    private Sprite m_skinCLoseSprite;

	private GameObject m_skinSelectedObjectSprite;
	private GameObject m_skinPointerObjectSprite;

	private GameObject m_selectedSkin;
	private GameObject m_selectedHelmet;

	private GameObject m_menu;

	/// <summary>
	/// Category text colors: dim when the tab is inactive, bright when it is open or hovered.
	/// </summary>
	private Color m_deselectedColor = new Color(0.105882354f, 0.40784314f, 0.36862746f);
	private Color m_selectedColor = new Color(0, 1, 0.78431374f);

	private GameObject m_helmets;
	private GameObject m_skins;

	private GameObject m_helmetSelectedSprite;
	private GameObject m_skinsSelectedSprite;

	private Text m_helmetText;
	private Text m_skinText;

	private void Start()
	{
		m_menu = transform.Find("menu").gameObject;

        Vector3 _pos = m_menu.transform.position;
        // Shifts the whole menu vertically by the camera's mobile offset, once at start.
        m_menu.transform.position = new Vector3(_pos.x, _pos.y + MainCamera.mobileOffsetY, _pos.z);

		m_helmets = m_menu.transform.Find("holder").Find("helmets").gameObject;
		m_skins = m_menu.transform.Find("holder").Find("skins").gameObject;

		m_helmetSelectedSprite = m_menu.transform.Find("categories").Find("helmets").Find("selected").gameObject;
		m_skinsSelectedSprite = m_menu.transform.Find("categories").Find("skins").Find("selected").gameObject;

		m_helmetText = m_menu.transform.Find("categories").Find("helmets").Find("text").GetComponent<Text>();
		m_skinText = m_menu.transform.Find("categories").Find("skins").Find("text").GetComponent<Text>();

		// Hiding first also makes the PlacementGrid stop ignoring selection before the menu has
		// ever been shown.
		Hide();

		// Two overlay images made from copies of the same sprite: one follows the hover, the other
		// marks the selection. raycastTarget is off so they never take pointer events from the
		// buttons beneath them.
		m_skinPointerObjectSprite = new GameObject();
		DontDestroyOnLoad(m_skinPointerObjectSprite);
		m_skinPointerObjectSprite.name = "pointer";

		Image img = m_skinPointerObjectSprite.AddComponent<Image>();
		img.sprite = Instantiate(m_skinSelectedSpritePref);
		img.SetNativeSize();
		img.raycastTarget = false;

		m_skinSelectedObjectSprite = new GameObject();
		DontDestroyOnLoad(m_skinSelectedObjectSprite);
		m_skinSelectedObjectSprite.name = "selected";
		img = m_skinSelectedObjectSprite.AddComponent<Image>();
		img.sprite = Instantiate(m_skinSelectedSpritePref);
		img.SetNativeSize();
		img.raycastTarget = false;

		m_skinPointerObjectSprite.SetActive(false);
		m_skinSelectedObjectSprite.SetActive(false);

		// Order matters: FillHelmets sets m_selectedHelmet for the current helmet, which
		// ShowHelmets then hands to SetSelectedHelmet; ClosingSkins blackens the locked skins.
		FillHelmets();

        ClosingSkins();

		ShowHelmets();
	}

	private void FillHelmets()
	{
		Transform _helmets = transform.Find("menu").Find("holder").Find("helmets");

		for(int i = 0; i < _helmets.childCount; i++)
		{
			// Buttons beyond the number of helmets get no image; the child position i is taken as
			// the helmet index, so the buttons must be in helmet order.
			if(i >= HelmetManager.instance.HelmetsCount)
				break;

			Transform _button = _helmets.GetChild(i);

			GameObject _imgObj = new GameObject();
			_imgObj.name = "image";

			Image _img = _imgObj.AddComponent<Image>();
			_img.sprite = HelmetManager.instance.GetHelmetImg(i);

			_imgObj.transform.SetParent(_button);

			_img.SetNativeSize();
			_img.raycastTarget = false;

			_imgObj.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			_imgObj.transform.localPosition = Vector3.zero;

			if(!HelmetManager.instance.IsHelmetOpen(i))
			{
				_img.color = Color.black;
			}

			if(i == HelmetManager.instance.currentHelmet)
			{
				SetSelectedHelmet(_button.gameObject);
			}
		}
	}

	public void PointerEnter(BaseEventData _event)
	{
		PointerEventData _data = (PointerEventData)_event;

		// The parent's name tells a helmet button from a skin button; a locked one gets no
		// highlight.
		if(_data.pointerEnter.transform.parent.name == "helmets")
		{
			if(!HelmetManager.instance.IsHelmetOpen(int.Parse(_data.pointerEnter.name)))
				return;
		}

		if(_data.pointerEnter.transform.parent.name == "skins")
		{
			if(!SkinManager.instance.IsSkinOpen((SkinEnum)int.Parse(_data.pointerEnter.name)))
				return;
		}

		// The button already selected keeps its marker and gets no pointer over it.
		if(m_selectedSkin == _data.pointerEnter)
			return;

		if(m_selectedHelmet == _data.pointerEnter)
			return;

		m_skinPointerObjectSprite.SetActive(true);
		m_skinPointerObjectSprite.transform.SetParent(_data.pointerEnter.transform);

		// The -9 and -85 offsets match those SetSelectedHelmet and SetSelectedSkin give the
		// marker, so pointer and marker line up on each tab.
		if(m_helmets.activeSelf)
			m_skinPointerObjectSprite.transform.localPosition = new Vector3(0, -9, 0);
		
		if(m_skins.activeSelf)
			m_skinPointerObjectSprite.transform.localPosition = new Vector3(0, -85, 0);

		m_skinPointerObjectSprite.transform.localScale = new Vector3(1.05f, 1.1f, 1);
	}

	public void PointerExit(BaseEventData _event)
	{
		m_skinPointerObjectSprite.SetActive(false);
	}

	public void ClickHelmet(BaseEventData _event)
	{
		PointerEventData _data = (PointerEventData)_event;

		if(!HelmetManager.instance.IsHelmetOpen(int.Parse(_data.pointerEnter.name)))
			return;

		if(m_selectedSkin == _data.pointerEnter)
			return;

		if(m_selectedHelmet == _data.pointerEnter)
			return;

		SetSelectedHelmet(_data.pointerEnter);
	}

	public void ClickSkin(BaseEventData _event)
	{
		PointerEventData _data = (PointerEventData)_event;

		if(!SkinManager.instance.IsSkinOpen((SkinEnum)int.Parse(_data.pointerEnter.name)))
			return;

		if(m_selectedHelmet == _data.pointerEnter)
			return;

		SetSelectedSkin(_data.pointerEnter);
	}

	public void SelectHelmet()
	{
		if (m_selectedHelmet != null)
		{
			HelmetManager.instance.SetHelmet(int.Parse(m_selectedHelmet.name));
		}

		// The skin is applied only if a skin button was ever selected, which first happens when
		// the skins tab is shown.
		if(m_selectedSkin != null)
		{
			SkinManager.instance.SetSkin((SkinEnum)int.Parse(m_selectedSkin.name));
		}

		Hide();
	}

	public void Hide()
	{
		m_menu.SetActive(false);
		GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().StopIgnoreSelection();
	}

	public void Show()
	{
		m_menu.SetActive(true);

		// Helmet images are recolored by child index and any unlocked since the last show turn
		// white; skin buttons are checked by their parsed name instead.
		for(int i = 0; i < m_helmets.transform.childCount; i++)
		{
			if(m_helmets.transform.GetChild(i).Find("image") != null)
			{
				Image _img = m_helmets.transform.GetChild(i).Find("image").GetComponent<Image>();

				if(HelmetManager.instance.IsHelmetOpen(i))
				{
					_img.color = Color.white;
				}
			}
		}

		for(int i = 0; i < m_skins.transform.childCount; i++)
		{
			Transform _button = m_skins.transform.GetChild(i);

			if(SkinManager.instance.IsSkinOpen((SkinEnum)int.Parse(_button.name)))
			{
				Image[] _img = _button.transform.GetChild(0).GetComponentsInChildren<Image>();

				for(int j = 0; j < _img.Length; j++)
					_img[j].color = Color.white;
			}
		}

		GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().IgnoreSelection();
	}

	public void ShowHelmets()
	{
		m_helmets.SetActive(true);
		m_skins.SetActive(false);

		// One marker object serves both tabs, so switching tab reparents it onto that tab's
		// selected button.
		SetSelectedHelmet(m_selectedHelmet);

		m_skinsSelectedSprite.SetActive(false);
		m_helmetSelectedSprite.SetActive(true);
	}

	public void ShowSkins()
	{
		m_helmets.SetActive(false);
		m_skins.SetActive(true);

		// FindSelectedSkin picks the button for SkinManager's current skin; if none matches,
		// SetSelectedSkin falls back to the button named 0.
		if(m_selectedSkin == null)
			FindSelectedSkin();

		SetSelectedSkin(m_selectedSkin);

		m_skinsSelectedSprite.SetActive(true);
		m_helmetSelectedSprite.SetActive(false);
	}

	public void PointerEnterCategories(BaseEventData _event)
	{
		PointerEventData _data = (PointerEventData)_event;

		if(_data.pointerEnter.name == "helmets")
		{
			m_helmetSelectedSprite.SetActive(true);
			m_helmetText.color = m_selectedColor;
		}

		if(_data.pointerEnter.name == "skins")
		{
			m_skinsSelectedSprite.SetActive(true);
			m_skinText.color = m_selectedColor;
		}
	}

	public void PointerExitCategories(BaseEventData _event)
	{
		// Only the category whose tab is hidden is dimmed, so the open tab stays highlighted after
		// the pointer leaves.
		if(!m_skins.activeSelf)
		{
			m_skinsSelectedSprite.SetActive(false);
			m_skinText.color = m_deselectedColor;
		}

		if(!m_helmets.activeSelf)
		{
			m_helmetSelectedSprite.SetActive(false);
			m_helmetText.color = m_deselectedColor;
		}
	}

	private void SetSelectedHelmet(GameObject _obj)
	{
		m_skinSelectedObjectSprite.SetActive(true);
		m_skinSelectedObjectSprite.transform.SetParent(_obj.transform);

		m_skinSelectedObjectSprite.transform.localPosition = new Vector3(0, -9, 0);
		m_skinSelectedObjectSprite.transform.localScale = new Vector3(1.05f, 1.1f, 1);

		m_selectedHelmet = _obj;

		// Hides the hover pointer; PointerExit ignores its argument, so passing null works.
		PointerExit(null);
	}

	private void SetSelectedSkin(GameObject _obj)
	{
		if(_obj == null)
			_obj = m_skins.transform.Find("0").gameObject;

		m_skinSelectedObjectSprite.SetActive(true);
		m_skinSelectedObjectSprite.transform.SetParent(_obj.transform);

		m_skinSelectedObjectSprite.transform.localPosition = new Vector3(0, -85, 0);
		m_skinSelectedObjectSprite.transform.localScale = new Vector3(1.05f, 1.1f, 1);

		m_selectedSkin = _obj;

		PointerExit(null);
	}

	private void ClosingSkins()
	{
		for(int i = 0; i < m_skins.transform.childCount; i++)
		{
			Transform _button = m_skins.transform.GetChild(i);

			if(!SkinManager.instance.IsSkinOpen((SkinEnum)int.Parse(_button.name)))
			{
                // Every Image under the button's first child is blackened, so all layers of the
                // skin preview show as a silhouette.
                Image[] _img = _button.transform.GetChild(0).GetComponentsInChildren<Image>();

                for(int j = 0; j < _img.Length; j++)
                    _img[j].color = Color.black;
			}
		}
	}

	private void FindSelectedSkin()
	{
		for(int i = 0; i < m_skins.transform.childCount; i++)
		{
			Transform _button = m_skins.transform.GetChild(i);

			if(int.Parse(_button.name) == (int)SkinManager.instance.skinType)
				SetSelectedSkin(_button.gameObject);
		}
	}
}
