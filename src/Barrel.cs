/*
 * Drives a rocket that carries the ragdoll when it touches it, then flies until it hits a wall or
 * its timer runs out, and then explodes. Go launches it along m_directionVector with a small
 * sideways drift, and FixedUpdate reverses that drift whenever it strays more than MAX_Y_OFFSET
 * from the launch point. Each physics step, three parallel rays look ahead for a wall. Boom hands
 * damage to the parent BarrelHolder, spawns a pooled explosion and calls ResetRocet to put the
 * rocket back on its base. PlayMode must run before any trigger contact, because it is the only
 * place m_ragdoll gets assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barrel : MonoBehaviour
{
	[Space(10)]
	public int m_speed= 0;
	private Vector2 m_directionVector = Vector2.right;
	const float MAX_Y_OFFSET = 0.2f;
	float m_speedY = 0.5f;
	Vector2 m_startPosition = new Vector2();

	/// <summary>
	/// Kept in 0..3 by the direction setter; values match the BarrelHolder.DIRECTION_* constants.
	/// </summary>
	[Range(0, 3)]
	int m_direction = 0;
	bool m_horizontal = false;

	[Space(10)]
	public GameObject m_prefExplosion180;
	public GameObject m_prefExplosion360;
	public GameObject m_prefTail;
	GameObject m_tail;

	HingeJoint2D m_joint;
	Rigidbody2D m_barrelRigidbody;
	Animator m_rocketAnim;
	Animator m_baseAnim;

	Animator m_hook0;
	Animator m_hook1;

	bool m_isAmmoEmpty = false;

	Ragdoll m_ragdoll;

	/// <summary>
	/// Seconds a passenger can ride before the rocket explodes on its own (see UpdateBoom).
	/// </summary>
	float m_timeToBoom = 10;
	float m_currentTimeToBoom = 0;

	/// <summary>
	/// Set by Go after it raises the sprite sorting order by 30, so ResetRocet undoes that raise
	/// exactly once.
	/// </summary>
	bool m_needChangeOrderInLayerBack = false;

	/// <summary>
	/// Position recorded at launch; FixedUpdate measures the sideways drift against it.
	/// </summary>
	Vector3 m_basePos;

	ParticleSystem m_explosionPartSystem;
	GameObject m_explosion;

	// Use this for initialization
	void Start()
	{
		gameObject.GetComponent<BoxCollider2D>().name = "barrel";
		m_joint = gameObject.GetComponent<HingeJoint2D>();
		// The joint stays off until OnTriggerEnter2D attaches a passenger.
		m_joint.enabled = false;
		m_barrelRigidbody = gameObject.GetComponent<Rigidbody2D>();

		m_rocketAnim = gameObject.transform.Find("rocket_rocket_holder").Find("rocket_animation_holder").gameObject.GetComponent<Animator>();
		m_baseAnim = gameObject.transform.parent.gameObject.transform.Find("base").Find("rocket_base_holder").Find("rocket_base_animation").GetComponent<Animator>();
		m_tail = gameObject.transform.Find("rocket_tail").gameObject;
		m_tail.SetActive(false);
	}
	// Update is called once per frame
	void Update()
	{
		if (Game.state == Game.BUILD_MODE)
			return;

		UpdateExplosion();
		UpdateBoom();
	}

	private void FixedUpdate()
	{
		if (Game.state == Game.BUILD_MODE)
			return;

		// The drift is measured across the travel axis: y when flying left or right, x when flying
		// up or down.
		float _dif = 0;
		if (m_direction == BarrelHolder.DIRECTION_RIGHT || m_direction == BarrelHolder.DIRECTION_LEFT)
		{
			_dif = m_barrelRigidbody.position.y - m_basePos.y;
		}
		else
		{
			_dif = m_barrelRigidbody.position.x - m_basePos.x;
		}
		// Example: flying right with base y 1.0, a body at y 1.25 gives a drift of 0.25, which is
		// over 0.2, so a y velocity of 0.5 becomes -0.5 and the rocket swings back.
		if (Mathf.Abs(_dif) > MAX_Y_OFFSET)
		{
			Vector2 _vel = m_barrelRigidbody.velocity;
			if (m_direction == BarrelHolder.DIRECTION_RIGHT || m_direction == BarrelHolder.DIRECTION_LEFT)
			{
				_vel.y *= -1;
			}
			else
			{
				_vel.x *= -1;
			}
			m_barrelRigidbody.velocity = _vel;
		}
		if (m_barrelRigidbody.velocity.magnitude > 0)
		{
			UpdateRayCast();
		}
		// Called on every physics step for as long as the attached part is dead.
		if (m_joint.connectedBody && m_joint.connectedBody.GetComponent<RagdollPart>().isDead)
		{
			Achievement49.Progress();
		}
	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		if (Game.state == Game.BUILD_MODE)
			return;

		// Only a living player part can board, and only if the ragdoll is not already on a rocket
		// or in a death ray.
		if (_collider.gameObject.tag == "Player" && !m_ragdoll.isOnRocket && !m_ragdoll.isInDeathRay && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
		{
			if (m_isAmmoEmpty || m_ragdoll.isOnHook)
				return;

			if (m_ragdoll.isOnStake)
				return;

			// Only one passenger at a time: a body already on the joint blocks any new one.
			if (m_joint.connectedBody != null)
				return;

			m_joint.connectedBody = _collider.gameObject.GetComponent<Rigidbody2D>();
			m_joint.enabled = true;
			// Rotation is frozen so the rider keeps its orientation while attached; Boom sets the
			// constraints back to None.
			_collider.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

			m_rocketAnim.SetTrigger("start");
			if (m_tail != null)
			{
				m_tail.SetActive(true);
				m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().Play();
				m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = true;
			}

			m_ragdoll.isOnRocket = true;
			m_ragdoll.rocket = gameObject;

			BarrelHolder _holder = gameObject.transform.parent.gameObject.GetComponent<BarrelHolder>();
			_holder.PlayStartRocket();
		}
	}

	void UpdateRayCast()
	{
		RaycastHit2D[] _hitArray = null;
		List<RaycastHit2D> _rayList = new List<RaycastHit2D>();

		Vector3 _rayRightPos = m_barrelRigidbody.position;
		// The three ray origins are local offsets of -0.5, 0 and 0.5 on y, so they follow the
		// rocket's rotation and lie across its path. The direction passed to the cast is the
		// world-space m_directionVector.
		_rayRightPos = gameObject.transform.TransformPoint(new Vector3(0, -0.5f, 0));
		_hitArray = Physics2D.RaycastAll(_rayRightPos, m_directionVector, 10);
		for (int i = 0; i < _hitArray.Length; i++)
		{
			_rayList.Add(_hitArray[i]);
		}

		_rayRightPos = gameObject.transform.TransformPoint(new Vector3(0, 0, 0));
		_hitArray = Physics2D.RaycastAll(_rayRightPos, m_directionVector, 10);
		for (int i = 0; i < _hitArray.Length; i++)
		{
			_rayList.Add(_hitArray[i]);
		}

		_rayRightPos = gameObject.transform.TransformPoint(new Vector3(0, 0.5f, 0));
		_hitArray = Physics2D.RaycastAll(_rayRightPos, m_directionVector, 10);
		for (int i = 0; i < _hitArray.Length; i++)
		{
			_rayList.Add(_hitArray[i]);
		}

		CheckCollisionWithWall(_rayList.ToArray());

		_rayList.Clear();
		_rayList = null;
	}

	/// <summary>
	/// Acts on the first hit in list order (lower ray first) that is tagged walls and closer than 1
	/// unit. If that hit is a "block(Clone)", the scan stops and no explosion happens.
	/// </summary>
	void CheckCollisionWithWall(RaycastHit2D[] _array)
	{
		for (int i = 0; i < _array.Length; i++)
		{
			if (_array[i].collider.gameObject.tag == "walls" && _array[i].distance < 1)
			{
				if (_array[i].collider.gameObject.name == "block(Clone)")
				{
					return;
				}
				Boom(false, _array[i].point);
				return;
			}
		}
	}

	/// <summary>
	/// Does nothing without a passenger, which also stops a second explosion in the same frame.
	/// </summary>
	void Boom(bool _isBlock, Vector2 _pos)
	{
		if (m_joint.connectedBody == null)
			return;

		m_currentTimeToBoom = 0;
		m_ragdoll.isOnRocket = false;
		m_ragdoll.rocket = null;
		gameObject.transform.parent.gameObject.GetComponent<BarrelHolder>().Boom(m_joint.connectedBody.GetComponent<RagdollPart>(), 0);
		m_barrelRigidbody.velocity = new Vector2(0, 0);
		// The passenger is checked again after the holder's damage call, before the joint is
		// released.
		if (m_joint.connectedBody == null)
			return;
		m_joint.connectedBody.constraints = RigidbodyConstraints2D.None;
		m_joint.connectedBody = null;
		m_joint.enabled = false;

		CreateExplosion(_isBlock, _pos);
		// Passing false keeps the ammo-empty flag and plays the reload animations, unlike the fast
		// reset.
		ResetRocet(false);
	}

	void CreateExplosion(bool _isBlock, Vector3 _pos)
	{
		// A timer explosion (UpdateBoom passes true) uses the 360 pool; a wall hit uses the 180
		// pool. Each instance goes back to its pool after its particle duration.
		if(_isBlock)
		{
			m_explosion = PoolManager.instance.rocketBig360Pool.GetObject();
			PoolManager.instance.ReturnToPool(PoolManager.instance.rocketBig360Pool, m_explosion, m_explosion.GetComponent<ParticleSystem>().main.duration);

		}
		else
		{
			m_explosion = PoolManager.instance.rocketBig180Pool.GetObject();
			PoolManager.instance.ReturnToPool(PoolManager.instance.rocketBig180Pool, m_explosion, m_explosion.GetComponent<ParticleSystem>().main.duration);
		}
		

		

		if (m_ragdoll.isDead())
		{
			Functions.ChangeLayer(m_explosion, "fatality");

		}

		_pos.z = 0;
		m_explosion.transform.position = _pos;
		// Turns the effect to face the travel direction: direction 1 (up) adds 1*90+90 = 180
		// degrees to z.
		m_explosion.transform.eulerAngles = new Vector3(m_explosion.transform.eulerAngles.x, m_explosion.transform.eulerAngles.y, m_explosion.transform.eulerAngles.z + direction * 90 + 90);
		if (m_explosionPartSystem != null)
		{
			m_explosionPartSystem = null;
		}
		m_explosionPartSystem = m_explosion.GetComponent<ParticleSystem>();
	}

	void UpdateExplosion()
	{
		if (m_explosionPartSystem)
		{
			// Drops the reference once playback reaches 95% of the duration.
			if (m_explosionPartSystem.time >= m_explosionPartSystem.duration * 0.95f)
			{
				m_explosionPartSystem = null;
			}
		}
	}

	/// <summary>
	/// Syncs direction from the holder, snaps the body to holder-local (0.75, -0.75) and clears
	/// velocity. The velocity clear also cancels whatever the Go call inside ChangeDirection set. A
	/// fast reset re-arms ammo; a slow one leaves m_isAmmoEmpty as it is.
	/// </summary>
	public void ResetRocet(bool _isFast = true)
	{
		BarrelHolder _holder = gameObject.transform.parent.gameObject.GetComponent<BarrelHolder>();
		ChangeDirection(_holder.m_directionVector, _holder.m_direction);
		if (m_isAmmoEmpty)
		{
			// With no ammo left, the rocket graphic is hidden; BuildMode turns it back on.
			gameObject.transform.Find("rocket_rocket_holder").gameObject.SetActive(false);
		}
		m_barrelRigidbody.position = _holder.transform.TransformPoint(new Vector3(0.75f, -0.75f, 0));
		m_barrelRigidbody.velocity = new Vector2();
		m_joint.connectedBody = null;
		m_joint.enabled = false;
		if (m_tail)
		{
			m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().Stop();
			m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = false;
		}
		if (_isFast)
		{
			m_rocketAnim.Play("rocket_appear");
			m_isAmmoEmpty = false;
		}
		else
		{
			m_rocketAnim.Play("rocket_in_queue");
			m_baseAnim.Play("rocket_base_take_new");
		}
		if (m_needChangeOrderInLayerBack)
		{
			ChangeOrderInLayer(gameObject, -30);
		}
		m_needChangeOrderInLayerBack = false;
	}

	public void SetStartPosition()
	{
		m_startPosition = transform.position;
	}

	public void Go()
	{
		// Has an effect only in play mode, so the Go call inside ChangeDirection does nothing
		// during building.
		if (Game.state != Game.PLAY_MODE)
			return;

		m_basePos = m_barrelRigidbody.position;
		// The travel component is m_speed along the direction, and m_speedY is put on the other
		// axis. Example: m_speed 5 to the right gives (5, 0), and then y is set, giving (5, 0.5).
		// Up gives (0, 5), and then x is set, giving (0.5, 5).
		Vector2 _speedVec = m_speed * m_directionVector;
		if (_speedVec.x == 0)
		{
			_speedVec.x = m_speedY;
		}
		else
		{
			_speedVec.y = m_speedY;
		}
		m_barrelRigidbody.velocity = _speedVec;
		if (!m_needChangeOrderInLayerBack)
		{
			ChangeOrderInLayer(gameObject, 30);
			m_needChangeOrderInLayerBack = true;
		}
	}

	/// <summary>
	/// Walks every descendant recursively, but not _parent itself. It shifts the SpriteRenderer
	/// sorting order on objects without a ParticleSystem, and it still recurses into the children
	/// of the ones it skips.
	/// </summary>
	private void ChangeOrderInLayer(GameObject _parent, int _val)
	{
		int _countChildr = _parent.transform.childCount;
		for (int i = 0; i < _countChildr; i++)
		{
			GameObject _child = _parent.transform.GetChild(i).gameObject;

			if (_child.GetComponent<ParticleSystem>() == null)
			{
				if (_child.GetComponent<SpriteRenderer>() != null)
				{
					SpriteRenderer _spr = _child.GetComponent<SpriteRenderer>();
					_spr.sortingOrder += _val;
				}
			}
			ChangeOrderInLayer(_child, _val);
		}
	}

	public void PlayMode()
	{
		m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();
	}

	public void BuildMode()
	{
		if (m_tail)
		{
			m_tail.SetActive(false);
		}
		m_barrelRigidbody.velocity = Vector2.zero;
		m_currentTimeToBoom = 0;
		// A fast reset clears m_isAmmoEmpty before the rocket graphic is turned back on.
		ResetRocet();

		gameObject.transform.Find("rocket_rocket_holder").gameObject.SetActive(true);
	}

	public int direction
	{
		set
		{
			// Values above 3 wrap to 0, so repeated ++ cycles 0..3; negative values are not
			// wrapped.
			m_direction = value;
			if (m_direction > 3)
			{
				m_direction = 0;
			}
		}
		get
		{
			return m_direction;
		}
	}

	public Vector2 directionVector
	{
		set
		{
			m_directionVector = value;
		}
		get
		{
			return m_directionVector;
		}
	}

	public void ChangeDirection(Vector2 _direction, int _directonType)
	{
		m_directionVector = _direction;
		// Go runs before m_direction is updated. Any type outside 0..3 leaves the rotation as it
		// is.
		Go();
		m_direction = _directonType;
		switch (_directonType)
		{
			case BarrelHolder.DIRECTION_RIGHT:
				gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
				break;
			case BarrelHolder.DIRECTION_UP:
				gameObject.transform.eulerAngles = new Vector3(0, 0, 90);
				break;
			case BarrelHolder.DIRECTION_LEFT:
				gameObject.transform.eulerAngles = new Vector3(0, 0, 180);
				break;
			case BarrelHolder.DIRECTION_DOWN:
				gameObject.transform.eulerAngles = new Vector3(0, 0, 270);
				break;
		}
	}

	void UpdateBoom()
	{
		if (m_joint.connectedBody != null)
		{
			// Uses scaled frame time, so the 10-second fuse stretches when time is slowed.
			m_currentTimeToBoom += Time.deltaTime;

			if (m_currentTimeToBoom >= m_timeToBoom)
			{
				Boom(true, gameObject.transform.position);
				m_currentTimeToBoom = 0;
			}
		}
	}

	public bool ammoEmpty
	{
		set
		{
			m_isAmmoEmpty = value;
		}
		get
		{
			return m_isAmmoEmpty;
		}
	}
}
