using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a fatality: the ragdoll is finished off, the weapons wait, the camera switches to the
/// fatality view and the fatality mark is shown on the ragdoll until the round is cleared.
/// </summary>
public class FatalityManager : MonoBehaviour {

	/// <summary>
	/// More than any part's health, so every part dies from one blow.
	/// </summary>
	const float FATALITY_DAMAGE = 100000f;

	[SerializeField]
	private GameObject m_fatalityPrefab;
	[SerializeField]
	private FatalitySoundType m_fatalitySound;

	private GameObject m_currFatality;
	private bool m_inFatality = false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Used by the "killdummy" cheat. Works only while a round is playing, so a second call during
	/// the fatality does nothing.
	/// </summary>
	public void AttackRagdoll()
	{
		Game game = Game.instance;
		if (game == null || Game.state != Game.PLAY_MODE)
		{
			return;
		}
		Ragdoll ragdoll = game.GetRagdoll();
		if (ragdoll == null)
		{
			return;
		}

		List<RagdollPart> parts = ragdoll.GetPartsOfRagdoll();
		for (int i = 0; i < parts.Count; i++)
		{
			ragdoll.DealDamage(parts[i].GetPartType(), FATALITY_DAMAGE, PlacementGrid.UNKNOWN_WEAPON, Vector2.zero, false, gameObject);
		}

		Game.state = Game.FATALITY_MODE;
		m_inFatality = true;
		game.placementGrid.AllWeaponsFatalityWaitMode();
		GameObject.Find("Main Camera").GetComponent<MainCamera>().FatalityMode();

		if (m_fatalityPrefab != null)
		{
			m_currFatality = Instantiate<GameObject>(m_fatalityPrefab, ragdoll.GetPos(), Quaternion.identity, transform);
			m_currFatality.SetActive(true);
		}
		FatalitySound.PlayFatalitySound(m_fatalitySound);
		// The round is over: the start button blinks until the player stops it.
		game.RoundEnd();
	}

	/// <summary>
	/// Called when the round is cleared: the mark goes and the camera shows everything again.
	/// </summary>
	public void DestroyCurrFatality()
	{
		if (m_currFatality != null)
		{
			Destroy(m_currFatality);
			m_currFatality = null;
		}
		if (m_inFatality)
		{
			m_inFatality = false;
			GameObject.Find("Main Camera").GetComponent<MainCamera>().NormalMode();
		}
	}
}
