/*
 * Runs two extra cameras, MaskCamera and DecalCamera, for a single frame to render a mask, and
 * sets the position and size of two quads used with them. NeedGenerateMask raises a flag that
 * LateUpdate serves by enabling both cameras, and the next Update disables them again. The static
 * needMask gates the work: at zero or below, GenerateMask does nothing, and at zero SetOn(true)
 * returns early. SetOn switches every child except centerMask after a short delay.
 */
using UnityEngine;
using System.Collections;

public class MaskManager : MonoBehaviour
{
	private GameObject m_maskBack;
	private GameObject m_maskDecal;
	private bool m_needGenerateMask = false;
	private Camera m_cameraMask;
	private Camera m_cameraDecal;
	private bool m_hideCam = false;
	private bool m_isParameterSet = false;
	private float m_parameterSetOffset = 0;
	private bool m_isMaskGenerated = false;
	private SkinEnum m_prevSkin;

	private SkinManager m_skinManager;
	private Color m_decalMaskBackColor;
	void Start ()
	{
		m_cameraMask = transform.Find ("MaskCamera").GetComponent<Camera> ();
		m_cameraDecal = transform.Find ("DecalCamera").GetComponent<Camera> ();

		m_maskBack = transform.Find ("backForSpike").gameObject;
		m_maskDecal = transform.Find ("deculForMask").gameObject;

		SetOn (false);

		m_skinManager = SkinManager.instance;
	}

	void Update ()
	{
		if (m_hideCam) {
			m_cameraMask.enabled = false;
			m_cameraDecal.enabled = false;
			m_cameraMask.gameObject.SetActive (false);
			m_cameraDecal.gameObject.SetActive (false);
			m_hideCam = false;
		}
		// m_parameterSetOffset starts at 0, so this runs SetParameters on the first Update and
		// never again.
		if (!m_isParameterSet) {
			m_parameterSetOffset -= Time.deltaTime;
			if (m_parameterSetOffset <= 0) {
				m_isParameterSet = true;
				SetParameters ();
			}
		}
	}

	void LateUpdate ()
	{
		if (m_needGenerateMask) {
			m_needGenerateMask = false;
			GenerateMask ();
		}
	}

	public void GenerateMask ()
	{
		if (needMask <= 0)
			return;
		
		// The decal camera clears to the skin's blood color with zero alpha.
		m_decalMaskBackColor = m_skinManager.skin.bloodColor;
		m_decalMaskBackColor.a = 0;	
		m_cameraDecal.backgroundColor = m_decalMaskBackColor;
		
		m_cameraMask.gameObject.SetActive (true);
		m_cameraMask.enabled = true;
		m_cameraDecal.gameObject.SetActive (true);
		m_cameraDecal.enabled = true;

		// Both cameras stay on for this frame's render, and the next Update turns them off.
		m_hideCam = true;
	}
	
	/// <summary>
	/// Static, so one count is shared by every instance.
	/// </summary>
	private static int m_needMask = 0;
	public static int needMask {
		get {
			return m_needMask;
		}
		set {
			m_needMask = value;
		}
	}

	public void Restart ()
	{
		SetMaskDecalLayer (false);
	}

	public void NeedGenerateMask ()
	{	
		if (!m_isMaskGenerated) {	
			SetOn (true);
		}
		m_needGenerateMask = true;
	}

	public void SetOn (bool _val)
	{
		if (!_val) {
			// Calls SetOn(true) through NeedGenerateMask when no mask is marked generated;
			// StopAllCoroutines then cancels the delayed enable from that call, so only the
			// disable runs.
			NeedGenerateMask ();
			StopAllCoroutines ();
		}

		if (needMask == 0 && _val)
			return;
		m_isMaskGenerated = _val;
		
		StartCoroutine (SetOnOffset (_val));
	}

	IEnumerator SetOnOffset (bool _val)
	{
		// Children switch after a short wait, not in the calling frame.
		yield return new WaitForSeconds (0.001f);
		SetParameters ();
		int countChild = this.gameObject.transform.childCount;
		for (int i = 0; i < countChild; i++) {
			if (this.gameObject.transform.GetChild (i).name != "centerMask")
				this.gameObject.transform.GetChild (i).gameObject.SetActive (_val);
		}	
	}

	void SetParameters ()
	{
		// Both quads get the same position and the same 19.2 by 8.6 size; only the sort order
		// differs, with the decal at 57 above the back at 56.
		m_maskBack.transform.position = new Vector3 (0, -0.25f, 0);	
		m_maskBack.GetComponent<MeshQuad> ().SetHeight (8.6f);
		m_maskBack.GetComponent<MeshQuad> ().SetWidth (19.2f);
		m_maskBack.GetComponent<MeshRenderer> ().sortingLayerName = "Weapons1Back";
		m_maskBack.GetComponent<MeshRenderer> ().sortingOrder = 56;

		m_maskDecal.transform.position = new Vector3 (0, -0.25f, 0);
		m_maskDecal.GetComponent<MeshQuad> ().SetHeight (8.6f);
		m_maskDecal.GetComponent<MeshQuad> ().SetWidth (19.2f);
		m_maskDecal.GetComponent<MeshRenderer> ().sortingLayerName = "Weapons1Back";
		m_maskDecal.GetComponent<MeshRenderer> ().sortingOrder = 57;
	}

	public void SetMaskDecalLayer (bool _forFatality)
	{
	}
}
