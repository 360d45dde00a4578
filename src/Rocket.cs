/*
 * Rocket launcher built on BaseWeapon: level 1 uses one rocket, while level 2 alternates two
 * rockets and raises ammo by half. Each Attack runs the base Shot for ammo, damage and the state
 * change, then triggers the current rocket's animation and spawns a bullet. When that rocket's
 * AttackEnded reports done, FixedUpdate returns to aiming and, once the cycle is back at rocket 0,
 * queues a reload that runs 0.5 seconds later. Update drives the reload timer, the screen animator
 * and the ammo bar, and BuildingMode resets the rockets and destroys spawned bullets.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rocket : BaseWeapon {

	[Space(20)]
	public GameObject m_bullet;

	/// <summary>
	/// Animators for the top (0) and bottom (1) rocket; index 0 is the only one used at level 1.
	/// </summary>
	private Animator[] m_arrRokets = new Animator[2];
	private AttackEnded[] m_arrAttackEnded = new AttackEnded[2];

	private GameObject m_rocketBot;
	private GameObject m_rocketHolder;

	private Animator m_display;

	private EndReload m_reloadEnded;

	/// <summary>
	/// Rocket that fires next, advanced by SetNextRocket after each launch.
	/// </summary>
	private int m_currentRoketIndex = 0;

	private float m_currTimeToReload = 0f;
	private bool m_needReload = false;
	/// <summary>
	/// Seconds between the return to rocket 0 and Reload.
	/// </summary>
	private float m_timeToReload = 0.5f;
	/// <summary>
	/// Time left with the screen's reload flag on.
	/// </summary>
	private float m_reloadTime = 0f;
	/// <summary>
	/// True while the screen's attack flag is off, so UpdateDisplay changes it only when the
	/// attack-range state changes.
	/// </summary>
	private bool m_displayInIdle = true;

	protected SimpleProgressor m_progressor;

	private RocketBulletManager m_bulletManager;

	/// <summary>
	/// Bullets spawned by this launcher, destroyed on BuildingMode; entries may be null once a
	/// bullet object is gone.
	/// </summary>
	private List<GameObject> m_arrRocketsBullet = new List<GameObject>();
	
	protected override void Start () {
		
		m_weaponObj = gameObject.transform.Find("bazooka").gameObject;

        Transform bazookaInside = 
            m_weaponObj.transform.Find("move").Find("bazooka_inside").Find("wheel");

		// These children are found before base.Start, which calls InitLevel, which uses them.
		m_rocketBot = bazookaInside.Find("rocket_bot").gameObject;
		m_rocketHolder = bazookaInside.Find("holder").gameObject;

		base.Start ();

		m_display = bazookaInside.Find("skreen_metal").Find("screen_aim_0").gameObject.GetComponent<Animator>();
		
		m_arrRokets[0] = bazookaInside.Find("rocket_top").gameObject.GetComponent<Animator>();
		m_arrRokets[1] = bazookaInside.Find("rocket_bot").gameObject.GetComponent<Animator>();
		
		m_arrAttackEnded[0] = bazookaInside.Find("rocket_top").gameObject.GetComponent<AttackEnded>();
		m_arrAttackEnded[1] = bazookaInside.Find("rocket_bot").gameObject.GetComponent<AttackEnded>();
		
		// Starts by watching the top rocket's attack end.
		m_attackEnded = m_arrAttackEnded[0];
		
		m_reloadEnded = bazookaInside.Find("rocket_top").gameObject.GetComponent<EndReload>();
		
		m_progressor = bazookaInside.Find("bar").Find("progressor").GetComponent<SimpleProgressor>();

        m_bulletManager = RocketBulletManager.instance;
        if (m_bulletManager == null)
        {
            // Falls back to the component on "Managers" when the static instance is not set.
            m_bulletManager = GameObject.Find("Managers").GetComponent<RocketBulletManager>();
        }
	}

	public override void InitLevel (int lvl)
	{
		m_lvl = lvl;

		switch (m_lvl) {
			case 1:
				// Level 1 hides the bottom rocket. Level 2 shows it, hides the holder, switches
				// placement mode and multiplies ammo by 1.5 on each call (base 4 becomes 6 at the
				// next Reset).
				m_rocketBot.SetActive(false);
				break;
			case 2:
				m_rocketHolder.SetActive(false);
				m_rocketBot.SetActive(true);
				
				m_maxAmmoMultipler = m_maxAmmoMultipler * 1.5f;
				
				m_gridElement.SetMyPlacementMode((int)WeaponNames.WEAPON_ROCKET_2);
				break;
			default:
				break;
		}

		m_grid.SetZonesVisible(true, false);
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	
		//check attack end
		if(m_attackEnded.IsEnded())
		{
			// When the firing rocket's animation ends, return to aiming and watch the rocket that
			// fires next; landing on rocket 0 means the cycle is done, so a reload is queued.
			m_attackEnded.Reset();
			ChangeState(S_AIM);
			
			m_attackEnded = m_arrAttackEnded[m_currentRoketIndex];
			
			if(m_currentRoketIndex == 0){
				m_needReload = true;
				m_displayInIdle = false;
			}
		}
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		UpdateReload();
		UpdateDisplay();

		if(m_progressor){
			// Ammo bar follows m_ammo against m_maxAmmo every frame.
			m_progressor.SetVals(m_ammo, m_maxAmmo);
		}
	}
	
	protected override float Follow(RagdollPart _part)
	{
		
		return FollowAsFireWeapon(_part);
	}
	
	protected override void Attack(RagdollPart _part, float distance)
	{
		// Base Shot handles ammo, damage and the state change; the launch comes from the
		// one-argument OnShot, a separate method from the virtual OnShot(part, distance).
		Shot(_part, distance);
		OnShot(_part);
	}
	
	public override void BuildingMode()
	{
		base.BuildingMode();
		
		ResetRocket();
		
		RemoveBullets();
	}
	
	private void OnShot(RagdollPart _part)
	{
		m_arrRokets[m_currentRoketIndex].SetTrigger("attack");

		var bullet = Instantiate(m_bullet);
		
		// A chicken shown on the current rocket is used up by this launch: it is hidden, and the
		// bullet is flagged as a chicken with its own sound.
		var useSpeciealBullet = m_arrRokets[m_currentRoketIndex].gameObject.transform.Find("rocket")
							.Find("chicken").gameObject.activeSelf;
		if(useSpeciealBullet)
		{
			m_arrRokets[m_currentRoketIndex].gameObject.transform.Find("rocket")
				.Find("chicken").gameObject.SetActive(false);

			bullet.GetComponent<RocketBullet>().SetAsChicken();

			SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.ROCKET_CHICKEN, 1f, true);
		}
		else
		{
			WeaponSound.PlayRocketLaunch(_audioSource, 0.9f);
		}
            
        bullet.name = "rocketBullet";

        // Parenting to the rocket sets the spawn pose 0.9 units along its local x with its
        // rotation; unparenting then keeps that world pose.
        bullet.transform.SetParent(m_arrRokets[m_currentRoketIndex].gameObject.transform);
        bullet.transform.localPosition = new Vector3(0.9f, 0, 0);
        bullet.transform.localEulerAngles = Vector3.zero;
        bullet.transform.SetParent(null);

        bullet.transform.localScale = Vector3.one;

        bullet.GetComponent<RocketBullet>().SetRagdollPart(_part);
        bullet.GetComponent<RocketBullet>().SetMainRocketgun(this);

        bullet.transform.Find("rocket 1").Find("GameObject").gameObject.GetComponent<Animator>().SetTrigger("open");
		
		// Tracked both locally for RemoveBullets and in the shared bullet manager.
		m_arrRocketsBullet.Add(bullet);

        m_bulletManager.AddBullet(bullet);

		SetNextRocket();
	}
	
	private void SetNextRocket()
	{
		// Level 1 always fires rocket 0; level 2 alternates 0, 1, 0 and so on.
		if(m_lvl == 1){
			m_currentRoketIndex = 0;
		}else{
		
			if(m_currentRoketIndex == 0){
				m_currentRoketIndex = 1;
			}else{
				m_currentRoketIndex = 0;
			}
		}
	}
	
	private void Reload()
	{
		// With no ammo the rockets are not reloaded, and both screen flags are cleared.
		if(m_ammo <= 0)
		{
			m_display.SetBool("reload 0", false);
			m_display.SetBool("attack 0", false);
			return;
		}
		
		for(int i = 0; i < m_arrRokets.Length; i++)
		{
			m_arrRokets[i].SetTrigger("reload");
			// Each rocket independently has a 15 percent chance to be reloaded as a chicken.
			float r = Random.Range(0, 1f);
			if(r <= 0.15f)
			{
				m_arrRokets[i].gameObject.transform.Find("rocket")
					.gameObject.GetComponent<SpriteRenderer>().enabled = false;
				m_arrRokets[i].gameObject.transform.Find("rocket")
					.Find("chicken").gameObject.SetActive(true);
			}
			else
			{
				m_arrRokets[i].gameObject.transform.Find("rocket")
					.gameObject.GetComponent<SpriteRenderer>().enabled = true;
				m_arrRokets[i].gameObject.transform.Find("rocket")
					.Find("chicken").gameObject.SetActive(false);
			}
		}
		
		m_display.SetBool("reload 0", true);
		// The screen shows reloading for the rest of the attack delay: m_attackDelay 2 with
		// m_timeToReload 0.5 gives 1.5 seconds.
		m_reloadTime = m_attackDelay - m_timeToReload;
	}
	
	private void ResetRocket()
	{
		// Snaps both rockets to their reload animations, restarts the cycle at rocket 0 and
		// removes any chickens.
		m_arrRokets[0].Play("bazooka_top_reload");
		m_arrRokets[1].Play("bazooka_bot_reload");
		m_currentRoketIndex = 0;
		m_attackEnded.Reset();
		
		m_attackEnded = m_arrAttackEnded[m_currentRoketIndex];
		
		m_display.SetBool("reload 0", false);
		m_display.SetBool("attack 0", false);
		
		for(int i = 0; i < m_arrRokets.Length; i++)
		{
			m_arrRokets[i].gameObject.transform.Find("rocket")
				.gameObject.GetComponent<SpriteRenderer>().enabled = true;
			m_arrRokets[i].gameObject.transform.Find("rocket")
				.Find("chicken").gameObject.SetActive(false);
		}
	}
	
	private void RemoveBullets()
	{
		for(int i = 0; i < m_arrRocketsBullet.Count; i++)
		{
			// Destroyed bullets compare equal to null in Unity and are skipped.
			if(m_arrRocketsBullet[i] == null)
			{
				continue;
			}
			
			m_arrRocketsBullet[i].GetComponent<RocketBullet>().Dispose();
			Destroy(m_arrRocketsBullet[i]);
		}
	
		m_arrRocketsBullet.Clear();
	}
	
	private void UpdateReload()
	{
		if(m_needReload){
			m_currTimeToReload += Time.deltaTime;
			
			if(m_currTimeToReload >= m_timeToReload){
				
				m_needReload = false;
				
				m_currTimeToReload = 0;
				
				Reload();
			}
		}
	}
	
	private void UpdateDisplay()
	{
		if(!m_displayInIdle && !m_isInAttackRadius){
			m_displayInIdle = true;
			m_display.SetBool("attack 0", false);
		}
		
		if(m_displayInIdle && m_isInAttackRadius){
			m_display.SetBool("attack 0", true);
			m_displayInIdle = false;
		}

		if(m_reloadTime > 0)
		{
			m_reloadTime -= Time.deltaTime;
			
			if(m_reloadTime <= 0)
			{
				m_reloadTime = 0;
				m_display.SetBool("reload 0", false);
			}
		}
	}
	
	public void SetRealDemage(GameObject _bullet, float _damage, float _impulse)
	{
		// Area damage and impulse within radius 3 around the bullet's position, tagged with this
		// weapon's type.
		Functions.ExplotionDamageAndImpulse(m_ragdoll, _bullet.transform.position, 3f, _impulse, _damage, m_gridElement.GetWeaponType(), null);

		Achievement42.Progress(m_gridElement.GetWeaponType());
	}
}
