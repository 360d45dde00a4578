/*
 * Base for placed weapons that aim at and hit a ragdoll, driven by an integer state machine that
 * FixedUpdate steps. BuildingMode parks the weapon in S_IDLE_BUILDING_MODE and restores its start
 * position. PlayMode, called directly or through PlayModeOnNextFrame, enters S_INIT, which takes
 * the game's ragdoll, refills ammo and moves on to S_AIM. S_AIM charges m_delay up to
 * m_attackDelay; S_SHOT then tracks the nearest live part through FollowRagdollPart and calls
 * Attack once the weapon is aimed and in range; Shot spends ammo and applies impulse and damage,
 * and S_SHOT_ANIM waits for a subclass to return to aiming. With no ammo left the weapon turns
 * back to its rest angle (S_HIDE), hands off to a hider and slides away (S_HIDEN).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BaseWeapon : CachedTransform {

	public static bool NEED_PRINT = true;
	public const int TYPE_COUNT = 39;

	public int m_ammo;
	public int m_maxAmmo;
	/// <summary>
	/// Unscaled ammo count taken from m_maxAmmo at the first Start; Reset rebuilds m_maxAmmo from
	/// it and m_maxAmmoMultipler, so later edits to m_maxAmmo are overwritten at the next reset.
	/// </summary>
	private int m_baseAmmo;

	public float m_followRadius;
	public float m_attackRadius;
	public float m_baseAttackRadius;
	public float m_attackDelay;
	/// <summary>
	/// Most degrees the weapon turns toward its target in one FollowAsFireWeapon call.
	/// </summary>
	public float m_rotationSpeed = 2f;

	[Space(10)]
	public float m_damage;
	protected float m_baseDamage;
	public float m_impulse;

	//layers
	private bool m_needResetLayers = false;

	/// <summary>
	/// Largest remaining aim error, in degrees, at which FollowRagdollPart lets a hit go off.
	/// </summary>
	const float MIN_ANGLE_DELTA_TO_SHOT = 2f;

	//states
	public const int S_INIT		 = 1;
	public const int S_AIM		 = 2;
	public const int S_SHOT		 = 3;
	public const int S_SHOT_ANIM = 4;
	public const int S_HIDE      = 5;
	public const int S_HIDEN	 = 6;
	public const int S_IDLE_BUILDING_MODE = 7;
	public const int S_FATALITY_WAIT = 8;

	//common stuff
	public int m_lvl = 1;

	/// <summary>
	/// Weapons start idle in building mode, so nothing aims until PlayMode.
	/// </summary>
	protected int m_state = S_IDLE_BUILDING_MODE;
	/// <summary>
	/// Charge time in scaled seconds, built up in S_AIM and lowered by each Shot; GetChardgePrc
	/// reports it as a fraction of m_attackDelay.
	/// </summary>
	protected float m_delay;

	/// <summary>
	/// Rest angle of m_weaponObj around z, read at S_INIT; hiding turns back to it and building
	/// mode snaps to it.
	/// </summary>
	protected float m_initRotation;

	protected bool m_reloaded = false;

	/// <summary>
	/// Limits InitAxeDelay to one call per play round; S_INIT clears it.
	/// </summary>
	private bool m_axeDelayInited = false;

	protected Ragdoll m_ragdoll;
	protected List<RagdollPart> m_ragdollParts;
	protected BoxCollider2D m_collider;

	protected RagdollPart m_dummy;

	protected AttackEnded m_attackEnded;

	private bool m_wasAttaking = false;

	protected bool m_needFollowRagdollParts = true;

	/// <summary>
	/// Part type of the current target, or -1 when none is chosen.
	/// </summary>
	protected int m_targetId = -1;

	protected bool m_isInAttackRadius = false;
	protected bool m_isInFollowRadius = false;

	protected UnityEngine.GameObject m_weaponObj;

	/// <summary>
	/// Scratch vectors reused by FollowAsFireWeapon.
	/// </summary>
	private Vector3 m_target = new Vector3();
	private Vector3 m_curr = new Vector3();
	private Vector3 m_cross = new Vector3();
	protected Vector3 m_lastAim = new Vector3();

	protected Game p_game;

	protected GameObject m_center;
	protected Transform _centerTransform;
	protected GridElement m_gridElement;
	protected RadiusRenderer m_radiusRenderer;

	/// <summary>
	/// Scales m_baseAmmo into m_maxAmmo in Reset; SetMaxAmmoMultipler accepts only values of 1 or
	/// more.
	/// </summary>
	protected float m_maxAmmoMultipler = 1f;

	private bool m_needPlayModeOnNextFrame = false;

	private int m_level = 0;

	/// <summary>
	/// Lets Start run its setup once, even if it is invoked again.
	/// </summary>
	private bool m_started = false;

	private GameObject m_hider;

	/// <summary>
	/// Position at S_INIT, to which building mode moves the weapon back after it has slid away.
	/// </summary>
	private Vector3 m_basePos;

	private bool m_basePosInited = false;

	private bool m_inHideFromScene = false;

	/// <summary>
	/// World-space velocity for sliding out of the scene, set by HideFromScene.
	/// </summary>
	private Vector3 m_hideStep;

	protected UpgradesGUI m_upgradesGUI;

	protected PlacementGrid m_grid;

	protected bool m_isInMouse = false;

	protected AudioSource _audioSource;

	/// <summary>
	/// Set by FollowRagdollPart when a target is in follow range; UpdateAim then calls GoToIdle,
	/// which clears it.
	/// </summary>
	private bool m_needGoToIdle = false;

	protected virtual void Start()
	{
		if(!m_started)
		{
			m_started = true;
			
			m_initRotation = 0;
			
			m_baseDamage = m_damage;
			
			// Ammo starts full; m_baseAmmo keeps the unscaled count for Reset.
			m_ammo = m_maxAmmo;
			m_baseAmmo = m_maxAmmo;
			
			p_game = Game.instance;
			
			m_collider = gameObject.GetComponent<BoxCollider2D>();
			
			Transform radiusRenderer = transform.Find("radius_renderer");
			
			m_gridElement = gameObject.GetComponent<GridElement>();
			
			m_center = radiusRenderer.gameObject;
			
			_centerTransform = m_center.transform;
			
			// The AudioSource may sit on a child instead of this object.
			_audioSource = gameObject.GetComponent<AudioSource>();
			if(_audioSource == null){
				_audioSource = gameObject.GetComponentInChildren<AudioSource>();
			}
			
			if(radiusRenderer){
				m_radiusRenderer = radiusRenderer.GetComponent<RadiusRenderer>();
				if(m_radiusRenderer != null){
					m_radiusRenderer.m_radius1 = m_attackRadius;
				}
			}
			
			m_upgradesGUI = p_game.guiManager.GetUpgradesGUI();
			
			m_grid = p_game.placementGrid;
			
			m_baseAttackRadius = m_attackRadius;
			
			if(m_gridElement != null){
				int placement = m_gridElement.GetWeaponType();
				// Spike levels are stored under SPIKES_1, so SPIKES_2 and SPIKES_3 look up that
				// entry.
				if(placement == (int)WeaponNames.SPIKES_2 || placement == (int)WeaponNames.SPIKES_3){ 
					placement = (int)WeaponNames.SPIKES_1;
				}
				// Runs after m_grid and m_gridElement are set, since InitLevel overrides may use
				// them.
				InitLevel(m_upgradesGUI.GetWeaponLevel(placement));
			}
		}
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		
	}
	
	protected virtual void FixedUpdate()
	{
		// Deferred request from PlayModeOnNextFrame, handled before the state step so the new
		// state acts on this same tick.
		if(m_needPlayModeOnNextFrame)
		{
			m_needPlayModeOnNextFrame = false;
			PlayMode();
		}
		// S_INIT, S_IDLE_BUILDING_MODE and S_FATALITY_WAIT have no per-tick work.
		switch(m_state)
		{
		case S_SHOT_ANIM: UpdateShotAnim();
			break;
		case S_SHOT: UpdateShoot();
			break;
			
		case S_AIM: UpdateAim();
			break;
			
		case S_HIDE: UpdateHide();
			break;
			
		case S_HIDEN: UpdateHiden();
			break;
		}
	}
	
	protected void Reset()
	{
		// Truncates: m_baseAmmo 7 with multiplier 1.5 gives 10.5, stored as 10.
		m_maxAmmo = (int) (m_baseAmmo * m_maxAmmoMultipler);
		m_ammo = m_maxAmmo;
		
		m_delay = 0;
		
		if(m_attackEnded)
		{
			m_attackEnded.Reset();
		}
	}
	
	//state machine
	public void ChangeState(int newState)
	{
		// S_HIDEN can only be left for building mode; any other requested state is dropped.
		if(m_state == S_HIDEN && newState != S_IDLE_BUILDING_MODE) return;
		m_state = newState;
		switch(newState)
		{
		case S_HIDE:
			break;
		case S_INIT: 
		{
			//get ragdoll	
			
			m_ragdoll = p_game.GetRagdoll();	
			
			m_ragdollParts = m_ragdoll.GetPartsOfRagdoll();
			m_axeDelayInited = false;
			if(m_weaponObj){
				m_initRotation = m_weaponObj.transform.eulerAngles.z;
			}
			
			// Remembered so BaseReserForBuildingMode can undo the slide-out from UpdateHiden.
			m_basePos = cachedTransform.position;
			m_basePosInited = true;
			
			// Refill ammo, zero the charge and let the subclass reset, then go straight to aiming,
			// so S_INIT never lasts past this call.
			Reset();
			ResetForPlayMode();
			ChangeState(S_AIM);
		}
			break;
			
		case S_AIM: 
			// Each aim phase starts uncharged.
			m_reloaded = false;
			m_delay = 0;
			// The axe sets up its delay once per play round, on the first entry to S_AIM after
			// S_INIT.
			if(m_gridElement && m_gridElement.GetWeaponType() == (int)WeaponNames.WEAPON_AXE && !m_axeDelayInited){
				m_axeDelayInited = true;
				InitAxeDelay();
			}
			break;

		case S_SHOT_ANIM: 
			m_reloaded = false;
			break;
		case S_SHOT: 
			break;

		case S_IDLE_BUILDING_MODE:
			// Restore position and reactivate, let the subclass reset and refill ammo, then snap
			// the weapon back to its rest angle.
			BaseReserForBuildingMode();
			ResetForBuildingMode();
			Reset();
				
				if(m_weaponObj){
					m_weaponObj.transform.eulerAngles = new Vector3(m_weaponObj.transform.eulerAngles.x,
					                                                m_weaponObj.transform.eulerAngles.y,
					                                                m_initRotation);
				}
			break;
		}
	}
	protected virtual void UpdateShotAnim()
	{
		FollowRagdollPart(false);
		// A weapon that carries BaseWeapon itself has no shot animation of its own to wait for.
		if(GetType() == typeof(BaseWeapon))
		{
			ChangeState(S_AIM);
		}
	}
	
	private void UpdateAim()
	{
		// Charge grows with game time speed, so at m_timeSpeed 2 it fills twice as fast; once past
		// m_attackDelay it is clamped there, which keeps GetChardgePrc at most 1.
		m_delay += Time.fixedDeltaTime * p_game.m_timeSpeed;
		if(m_delay > m_attackDelay)
		{
			m_delay = m_attackDelay;
			
			m_reloaded = true;		
			
			ChangeState(S_SHOT);
		}
		
		// While charging, the weapon keeps turning toward the target without firing, as long as
		// ammo remains.
		if(m_ammo >0){
			FollowRagdollPart(false);
		}

		if(m_needGoToIdle){
			GoToIdle();
		}
		
		//stop attacking
		if(!m_isInAttackRadius)
		{
			// Leaving attack range clears the flag that IsAttacking reports.
			StopAttaking();
		}
	}
	
	private void UpdateShoot()
	{
		// Out of ammo: start turning back to the rest angle and let the subclass hide.
		if(m_ammo <= 0)
		{
			ChangeState(S_HIDE);
			HideWeapon();
			StopAttaking();
			return;
		}
		
		FollowRagdollPart(true);
		
		//stop attacking
		if(!m_isInAttackRadius){
			StopAttaking();
		}
	}
	
	//ATTACK!!!
	public void FollowRagdollPart(bool _needAttack)
	{
		// A subclass can switch this off to skip targeting; the range flags then keep their last
		// values.
		if(!m_needFollowRagdollParts){
			return;
		}
		
		// Sentinel larger than any expected distance; a part farther than 99999 units is never
		// chosen.
		float distanceToTarget = 99999;
		bool needShoot = false;
		m_isInAttackRadius = false;
		m_isInFollowRadius = false;
		
		RagdollPart dummy = null;
		
		bool inAttackRadius = false;
		bool inFollowRadius = false;
		
		float angle = 0;

		// The current target is kept while it is alive and within m_followRadius.
		if(m_targetId != -1)
		{
			m_dummy = m_ragdoll.GetPartByType(m_targetId);

			float d = Vector2.Distance(_centerTransform.position, m_dummy.GetPosition());
			
			distanceToTarget = d;

			bool needUpdateTarget = false;
						
			if(d > m_followRadius){
				needUpdateTarget = true;
			}
			
			if(m_dummy.isDead){
				needUpdateTarget = true;
			}

			// The search below starts over, so a farther live part can be taken.
			if(needUpdateTarget)
			{
				m_targetId = -1;
				m_dummy = null;
				inFollowRadius = false;
				distanceToTarget = 99999;
			}
		}
		
		if(m_targetId == -1)
		{
			//serarch new target
			
			int count = m_ragdollParts.Count;
			// Linear scan for the closest live part. With no parts the target stays -1 and nothing
			// is aimed at.
			for(int i = 0; i < count; i++){
				dummy = m_ragdollParts[i];
				
				float d = Vector2.Distance(_centerTransform.position, dummy.GetPosition());

				if(d < distanceToTarget && !dummy.isDead){
					distanceToTarget = d;
					
					int type = dummy.GetPartType();
					m_targetId = type;
					m_dummy = dummy;
				}
			}
		}
		
		if(m_dummy)
		{
			// Hits are allowed only when the caller asked for an attack (from S_SHOT), while
			// m_isInAttackRadius is set either way.
			if(distanceToTarget < m_attackRadius && _needAttack){
				inAttackRadius = true;
			}

			if(distanceToTarget < m_followRadius){
				inFollowRadius = true;
			}
			
			if(distanceToTarget < m_attackRadius){
				m_isInAttackRadius = true;
			}
		}
		
		// FollowAsFireWeapon turns one step and returns the angle still left; when the target is
		// not in follow range, angle stays 0 and the turn check below passes.
		if(inFollowRadius)
		{
			angle = FollowAsFireWeapon(m_dummy);

			needShoot = true;
			m_isInFollowRadius = true;
		}
		
		//shot!!!
		if(inAttackRadius && angle < MIN_ANGLE_DELTA_TO_SHOT)
		{
			// Example: 10 degrees off with m_rotationSpeed 2 leaves 8, so no hit; 1.5 degrees off
			// is turned fully, leaves 0, and Attack runs.
			m_isInAttackRadius = true;
			Attack(m_dummy, distanceToTarget);
		}

		// True whenever a target was followed this step.
		m_needGoToIdle = needShoot;
	}
	
	//hiding
	private void UpdateHide()
	{
		if(m_weaponObj)
		{
			float targetRotation = m_initRotation;
			
			// eulerAngles.z lies in [0, 360), so two candidate turns are compared and the shorter
			// is taken. Example: rest 0 and current 350 give -350 and +10, so it turns +10;
			// current 20 gives -20 and 340, so it turns -20.
			float deltaRotation1 = targetRotation - m_weaponObj.transform.eulerAngles.z;
			float deltaRotation2 = targetRotation + (360.0f - m_weaponObj.transform.eulerAngles.z);
			
			float deltaRotation = 0;
			
			if(Mathf.Abs(deltaRotation1) < Mathf.Abs(deltaRotation2))
			{
				deltaRotation = deltaRotation1;
			}
			else
			{
				deltaRotation = deltaRotation2;
			}
			
			// Each step is clamped to 3 degrees and the final step equals the remainder; the angle
			// read back from the rotation may be off by a little, so near zero counts as reached.
			if(Mathf.Abs(deltaRotation) < 0.01f)
			{
				ChangeState(S_HIDEN);
				// Trap, ladder, bomb and firework placements get no hider; other weapons hand over
				// to a WeaponHider created at their pose and scale.
				int myPlacement = m_gridElement.GetMyPlacement();
				if(myPlacement != (int)WeaponNames.TRAP_PUSH &&
				   myPlacement != (int)WeaponNames.LADDER     &&
				   myPlacement != (int)WeaponNames.BOMB &&
				   myPlacement != (int)WeaponNames.FIREWORK){
				   
					WeaponsHideManager whm = GameObject.Find("WeaponsHideManager").GetComponent<WeaponsHideManager>();
					m_hider = whm.CreateHider(transform.position, transform.rotation);
					m_hider.GetComponent<WeaponHider>().InitWeapon(this, transform.localScale.x);
					
				}
			}
			else
			{
				float rotationStep = deltaRotation;
				if(rotationStep > 3)
				{
					rotationStep = 3;
				}
				else if(rotationStep < -3)
				{
					rotationStep = -3;
				}
				// Here x and y are zeroed, unlike the aiming turn, which keeps them.
				m_weaponObj.transform.eulerAngles = new Vector3(0,
				                                                0,
				                                                m_weaponObj.transform.eulerAngles.z + rotationStep);
			}
		}
	}
	
	private void UpdateHiden()
	{
		if(m_inHideFromScene)
		{
			// Runs from FixedUpdate, where Time.deltaTime equals the fixed step; the weapon slides
			// until it is more than 2 units from m_basePos, then the hider closes and the object
			// is deactivated.
			transform.position = transform.position + m_hideStep * Time.deltaTime;
			
			float d = Vector3.Distance(transform.position, m_basePos);
			if(d > 2)
			{
				m_inHideFromScene = false;
				m_hider.GetComponent<WeaponHider>().CloseDoors();
				gameObject.SetActive(false);
			}
		}
	}
	
	public void DecAmmo()
	{
		m_ammo--;
	}
	
	public bool HaveAmmo()
	{
		return m_ammo > 0;
	}
	
	protected void Shot(RagdollPart _part, float distance, bool decAmmo = true)
	{
		// Nothing happens unless the part has a rigidbody and damage is not negative; damage 0
		// still pushes and spends ammo but skips DealDamage.
		if(_part.rigidbody && m_damage >= 0){
			
			// Spends one charge: with m_timeSpeed 1, an m_delay equal to m_attackDelay drops to 0.
			m_delay -= m_attackDelay * p_game.m_timeSpeed;
			
			if(decAmmo){
				m_ammo--;
			}
			
			m_wasAttaking = true;
			
			Vector2 impact = new Vector2();
			
			// The impulse points from the weapon center to the hit part, normalized and multiplied
			// by m_impulse; with m_impulse 0 the impact passed on stays zero.
			if(Mathf.Abs(m_impulse) > 0f){
				impact = new Vector2(_part.GetPosition().x - _centerTransform.position.x, _part.GetPosition().y - _centerTransform.position.y);
				impact.Normalize();
				_part.SetImpuls(impact * m_impulse);
			}
			
			// Spike hits feed achievements: one when the ragdoll is on spikes, another when the
			// head is hit.
			if(m_gridElement.GetWeaponType() == (int)WeaponNames.SPIKES_0)
			{
				var onSpikes = m_ragdoll.IsOnSpikes();
				if(onSpikes){
					Achievement9.Progress();
				}
				
				var hitedIsHead = _part.GetPartType() == (int)RagdollParts.HEAD;
				if(hitedIsHead){
					Achievement10.Progress();
				}
			}
			
			if(m_damage > 0){
				m_ragdoll.DealDamage(_part.GetPartType(), m_damage, m_gridElement.GetWeaponType(), impact * m_impulse, false, gameObject);
			}
			
			// State changes before the subclass hook, so the hook sees S_SHOT_ANIM.
			ChangeState(S_SHOT_ANIM);
			
			OnShot(_part, distance);
		}
	}
	
	protected virtual void OnShot(RagdollPart _part, float distance)
	{}
	
	protected virtual float Follow(RagdollPart _part)
	{
		return 0f;
	}
	
	/// <summary>
	/// Turns m_weaponObj at most m_rotationSpeed degrees toward the part and returns the angle
	/// still left after this step; for example, 10 degrees off with speed 2 turns 2 and returns 8.
	/// With no weapon object it returns 0, which counts as aimed.
	/// </summary>
	protected float FollowAsFireWeapon(RagdollPart _part)
	{
		if(m_weaponObj == null){
			return 0;
		}
		
		Vector3 position = _centerTransform.position;
		position.z = 0;
		
		m_target = (_part.GetPosition() - position);
		m_target.Normalize();
		
		// Current aim is the object's local +x in world space; TransformVector includes scale,
		// hence the divisions by magnitude below.
		m_curr = m_weaponObj.transform.TransformVector(Vector3.right);
		m_lastAim = m_target;
		
		float dot = Vector3.Dot(m_target, m_curr); //Dot Prouct
		
		dot /=m_target.magnitude;
		dot /=m_curr.magnitude;
		float rad = Mathf.Acos(dot);
		
		// Truncation gives 1 only for a dot of 1 or more; rounding can push it slightly above 1,
		// where Acos yields NaN, so the angle is forced to 0.
		bool isOne = (int)dot == 1;
		if(isOne){
			rad = 0;
		}
		
		float angle = rad*180/Mathf.PI;
		
		m_cross = Vector3.Cross(m_target, m_curr);
		// Cross z picks the turn direction; a mirrored weapon with negative x scale flips it.
		angle = angle * Mathf.Sign(-m_cross.z) * Mathf.Sign(m_weaponObj.transform.lossyScale.x);
		
		float rotationStep = 0;
		
		if(Mathf.Abs(angle) > Mathf.Abs(m_rotationSpeed)){
			rotationStep = m_rotationSpeed * Mathf.Sign(angle);
		}else{
			rotationStep = angle;
		}
		
		float delta = Mathf.Abs(angle - rotationStep);
		
		// Skips the write when angle is exactly 0 or NaN, since both comparisons are then false.
		if(angle > 0 || angle < 0){
			m_weaponObj.transform.eulerAngles = new Vector3(m_weaponObj.transform.eulerAngles.x,
				                                                          m_weaponObj.transform.eulerAngles.y,
				                                                          m_weaponObj.transform.eulerAngles.z + rotationStep);
		}
		
		return delta;
	}

	public void ForceAttack(RagdollPart _part, float distance){
		Attack(_part, distance);
	}
	
	protected virtual void Attack(RagdollPart _part, float distance)
	{
		Shot(_part, distance);
	}
	
	protected virtual void StopAttaking()
	{
		m_wasAttaking = false;
	}
	
	public bool IsAttacking()
	{
		return m_wasAttaking;
	}
	
	protected virtual void HideWeapon()
	{
		
	}
	
	public float GetAngle(Vector3 from, Vector3 to)
	{
		Vector3 v_from = Vector3.Normalize(from);
		Vector3 v_to = Vector3.Normalize(to);
		Vector3 zPos = new Vector3(0,0,1);
		
		float angle = Mathf.Acos(Vector3.Dot(v_from, v_to));
		Vector3 cross = Vector3.Cross(v_from, to);
		
		float a = Vector3.Dot(zPos, cross);
		if(a < 0.0) {
			angle = -angle;
		}
		
		angle = angle * 180 / Mathf.PI;
		
		float x = from.x;
		float y = from.y;
		
		float x2 = to.x;
		float y2 = to.y;
		angle = Mathf.Acos((x*x2 + y*y2) / (Mathf.Sqrt(x*x + y*y) * Mathf.Sqrt(x2*x2 + y2*y2))) * 180 / Mathf.PI;
		
		return angle;
	}
	
	/// <summary>
	/// Accepts only 1 and 2; other values leave m_level unchanged. This is separate from m_lvl,
	/// which GetLevel returns.
	/// </summary>
	public int level{
		set{
			if(value > 0 && value < 3){
				m_level = value;
			}
		}
		get{
			return m_level;
		}
	}

	/// <summary>
	/// Defers PlayMode to the next FixedUpdate.
	/// </summary>
	public void PlayModeOnNextFrame()
	{
		m_needPlayModeOnNextFrame = true;
	}

	public virtual void PlayMode()
	{
		m_collider.enabled = false;
		ChangeState(S_INIT);
		m_gridElement.ShowGoldBack(false, false);
	}

	/// <summary>
	/// Also the only way out of S_HIDEN, since ChangeState accepts just S_IDLE_BUILDING_MODE from
	/// there.
	/// </summary>
	public virtual void BuildingMode()
	{
		ChangeState(S_IDLE_BUILDING_MODE);
		m_collider.enabled = true;

		if(m_needResetLayers){
			SetLayerRecursively(gameObject, "weapon");
		}
		m_gridElement.ShowGoldBack(true, false);
	}

	public virtual void FatalityWaitMode()
	{
		ChangeState(S_FATALITY_WAIT);
		m_gridElement.ShowGoldBack(false, false);
	}
	
	public virtual void DisableCollider()
	{
		if(m_collider){
			m_collider.enabled = false;
		}
	}
	
	protected virtual void ResetForPlayMode()
	{
		
	}
	
	private void BaseReserForBuildingMode()
	{
		// Only after a play round has recorded m_basePos; before that the weapon stays where it
		// is.
		if(m_basePosInited)
		{
			transform.position = m_basePos;
			gameObject.SetActive(true);
		}
	}
	
	protected virtual void ResetForBuildingMode()
	{
		
	}

	protected virtual void OnTriggerEnter2D(Collider2D _collider){
		
	}
	
	public virtual void Place()
	{
		
	}
	
	protected virtual void GoToIdle(){
		m_needGoToIdle = false;
	}
	
	public float GetChardgePrc()
	{
		// Charge fraction: m_delay 1 with m_attackDelay 2 gives 0.5; other states report 0.
		if(m_state == S_AIM || m_state == S_SHOT)
		{
			return m_delay / m_attackDelay;
		}
		
		return 0;
	}

	public void SetDamage(float val){
		
		// Truncated to a whole number: 2.7 becomes 2.
		m_damage = (int)val;
	}
	
	public float GetDamage(){
		
		return m_damage;
	}
	
	public virtual void InitAxeDelay()
	{
		
	}
	
	public void SetDelay(float val)
	{
		m_delay = val;
	}
	
	public void SetInitRotation(float r){
		m_initRotation = r;
	}
	
	public int GetState(){
		return m_state;
	}

	public void SetMaxAmmoMultipler(float val){
		// Values below 1 are ignored; the new value takes effect at the next Reset.
		if(val < 1){
			return;
		}
		m_maxAmmoMultipler = val;
	}

	public virtual void SetProgressorColorMoreAmmo()
	{
		
	}

	public virtual void SetProgressorColorGreen()
	{
		
	}
	
	protected void SetCurrAmmo(int val){
		
		m_ammo = val;
	}
	
	//layers
	public static void SetLayerRecursively(GameObject obj, string name)
	{
		
		// Every BaseWeapon found in the hierarchy is flagged, so its next BuildingMode moves it
		// back to the "weapon" layer.
		BaseWeapon bw = obj.GetComponent<BaseWeapon>();
		
		if(bw){
			bw.NeedResetLayers();
		}
		
		obj.gameObject.layer = LayerMask.NameToLayer(name);
		
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, name);
		}
	}
	
	public void NeedResetLayers()
	{
		m_needResetLayers = true;
	}
	
	public void HideByAmmount(Vector3 offset)
	{
		transform.position = transform.position + offset;
	}
	
	public void HideFromScene()
	{
		// No hide sound during a fatality.
		if(_audioSource != null && !Game.IsFatalityNow()){
			WeaponSound.PlayHideWeapon(_audioSource, 0.7f);
		}

		m_inHideFromScene = true;
		// The slide direction is local -x in world space, scaled by the transform; UpdateHiden
		// applies it per second.
		m_hideStep = transform.TransformVector(new Vector3(-1,0,0));
	}
	
	public virtual void InitLevel(int lvl){
		
		
	}
	
	public int GetLevel(){
		return m_lvl;
	}
	
	public void SetWeaponInMouse(bool _val){
		m_isInMouse = _val;
	}

	public virtual void SetProgressorLayer(string _layerName)
	{

	}

	public virtual void ResetProgressorLayer()
	{

	}
}
