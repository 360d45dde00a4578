/*
 * Keeps the current skin and the set of unlocked skins, and applies a skin to the ragdoll or to
 * the door decoration through each part's SkinSwitcher. Unlocking a new skin records it and shows
 * a short popup that a coroutine hides and destroys after about two seconds. SetCurrentSkin
 * reapplies the stored type, so whatever SetSkin or SetSkinInDoor last chose is what later calls
 * restore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkinManager : MonoBehaviour
{
	[SerializeField]
	private List<Skin> m_skins = new List<Skin>();

	[SerializeField]
	private GameObject m_openSkinPref;

	[SerializeField]
	private SkinEnum m_currentSkinType;

	private static SkinManager m_instance = null;
	private Skin m_currentSkin;
	private Ragdoll m_ragdoll;

	private Animator m_openSkinAnim;

	private List<int> m_openSkinIndex = new List<int>();

	/// <summary>
	/// The first instance becomes the shared one; a later copy destroys its object, though Destroy
	/// is deferred and the rest of Start still runs for that copy.
	/// </summary>
	private void Start()
	{
		if(m_instance == null)
			m_instance = this;
		else
		{
			Destroy(gameObject);
		}

		// The robot skin is the starting skin and is unlocked from the start, overriding any
		// serialized value.
		m_currentSkinType = SkinEnum.Robot;

		m_openSkinIndex.Add((int)SkinEnum.Robot);
	}

	private void Update(){
		// Debug builds only: R, Z and D unlock skins so the popup can be tested.
		if(Debug.isDebugBuild)
		{
			if(Input.GetKeyDown(KeyCode.R))
			{
				OpenSkin(SkinEnum.Robot);
			}

			if(Input.GetKeyDown(KeyCode.Z))
			{
				OpenSkin(SkinEnum.Zombi);
			}

			if(Input.GetKeyDown(KeyCode.D))
			{
				OpenSkin(SkinEnum.Dummy);
			}
		}
	}

	public void SetSkin(SkinEnum _skinId)
	{
		m_ragdoll = Game.instance.GetRagdoll();

		m_currentSkinType = _skinId;

		// List.Find yields null when no entry has this type, and that null is then what every
		// switcher receives.
		m_currentSkin = m_skins.Find(x => x.type == m_currentSkinType);

		List<RagdollPart> allParts = m_ragdoll.GetPartsOfRagdoll();

		for(int i = 0; i < allParts.Count; i++)
		{
			if(allParts[i].GetComponent<SkinSwitcher>() != null)
				allParts[i].GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		}

		HelmetManager.instance.SetHelmetShowing();
	}

	private void SetSkinInDoor(SkinEnum _skinId)
	{
		m_currentSkinType = _skinId;

		m_currentSkin = m_skins.Find(x => x.type == m_currentSkinType);

		// The door is reached by a fixed hierarchy path; its body holds twelve children named
		// GameObject through GameObject (11), each with a SkinSwitcher.
		GameObject _door = GameObject.Find("GameBackground").transform.Find("door").Find("holder").Find("border").Find("body").gameObject;

		_door.transform.Find("GameObject").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (1)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (2)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (3)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (4)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (5)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (6)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (7)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (8)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (9)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (10)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);
		_door.transform.Find("GameObject (11)").GetComponent<SkinSwitcher>().SetSkin(m_currentSkin);

		HelmetManager.instance.SetHelmetShowing();
	}

	public void OpenSkin(SkinEnum _skin)
	{
		// A skin already open never shows the popup again. Only one popup at a time: a skin
		// opened while one is showing is opened without its own.
		if(m_openSkinIndex.IndexOf((int)_skin) >= 0)
			return;
		m_openSkinIndex.Add((int)_skin);
		if(m_openSkinAnim != null)
			return;

		GameObject _openSkin = Instantiate(m_openSkinPref);
		_openSkin.transform.position = new Vector3(0, 2.3f, 0);
		_openSkin.transform.SetParent(GameObject.Find("Canvas").transform);
		_openSkin.transform.localScale = Vector3.one;

		GameObject _icon = _openSkin.transform.Find("bg").Find("icon").gameObject;
		// Indexes m_skins by enum value, so the list must be ordered so that entry n holds the
		// skin whose enum value is n.
		GameObject _img = Instantiate(m_skins[(int)_skin].skin);
		_img.transform.SetParent(_icon.transform);
		_img.transform.localPosition = Vector3.zero;
		_img.transform.localScale = new Vector3(90, 90, 1);

		m_openSkinAnim = _openSkin.GetComponent<Animator>();

		StartCoroutine(HideOpenSkin());
	}

	/// <summary>
	/// Shown for one second, then the hide trigger, one more second for that animation, then the
	/// popup is destroyed and m_openSkinAnim cleared so OpenSkin can show the next one.
	/// </summary>
	private IEnumerator HideOpenSkin()
	{
		yield return new WaitForSeconds(1);

		m_openSkinAnim.SetTrigger("hide");
		yield return new WaitForSeconds(1);

		Destroy(m_openSkinAnim.gameObject);
		m_openSkinAnim = null;
	}

	public void SetCurrentSkin(bool _inDoor)
	{
		if(_inDoor)
			SetSkinInDoor(m_currentSkinType);
		else
			SetSkin(m_currentSkinType);
	}

	public bool IsSkinOpen(SkinEnum _skinType)
	{
		return m_openSkinIndex.IndexOf((int)_skinType) > -1 ? true : false;
	}

	public SkinEnum skinType
	{
		get{ return m_currentSkinType; }
	}

	public Skin skin
	{
		get{ return m_currentSkin; }
	}

	public static SkinManager instance
	{
		get
		{
			return m_instance;
		}
	}
}
