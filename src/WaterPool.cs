/*
 * Runs a pool weapon whose fish attack ragdoll parts that fall in, working with the Water
 * component that forwards physics contacts to it. Start switches to the mobile water child and
 * works out the blood timing from the first fish. InitLevel rebuilds the fish, PlayMode fills the
 * ammo from them, and BuildingMode resets the fish, the part lists, the splashes and the lighting.
 * Entering player parts that are not blacklisted send every fish to attack, and when the last part
 * leaves, all fish stop and the blacklist clears. Splash particles are spawned on entry and
 * destroyed each frame once they have finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterPool : BaseWeapon {

	[SerializeField]
	private GameObject m_fishPref;
    [SerializeField]
    private GameObject m_splash;
	[Space(10)]
	[SerializeField]
	private int m_fishCount = 5;


	//in water part
	private List<GameObject> m_arrPartOnWater = new List<GameObject>();
	private List<GameObject> m_arrFish = new List<GameObject>();
    /// <summary>
    /// Parts that OnTriggerEnter2D ignores; a part leaves this list when it exits, and the whole
    /// list clears when the pool empties or BuildingMode runs.
    /// </summary>
    private List<GameObject> m_blackList = new List<GameObject>();
    private int m_currentAttackPart;
	[Range(0,10)]
	[SerializeField]
	private float m_speedInWater = 1;
    private List<ParticleSystem> m_arrSplashes = new List<ParticleSystem>();
	private DecalManager m_bloodManager;
    private float m_fishAttackDelay;
	private Water m_water;
	/// <summary>
	/// Number of fish currently on a ragdoll, set from outside through fishOnRagdoll; blood builds
	/// up only while it is above zero.
	/// </summary>
	private int m_fishOnRagdoll;
    /// <summary>
    /// Number of UpdateBlood calls needed to take the blood blend from 0 to 1.
    /// </summary>
    private int m_timeToblood;
	private ParticleSystem m_lighting;
	[SerializeField]
	private float m_waterPush;
    /// <summary>
    /// Current blood blend sent to the water; it stops growing once it reaches 1 and BuildingMode
    /// resets it to 0.
    /// </summary>
    private float m_blookCoof;

	// Use this for initialization
	protected override void Start () {
        base.Start();
		// Child objects are looked up by name, so the hierarchy needs water(mobile) with a
		// lighting child, plus water and Camera.
		m_lighting = transform.Find("water(mobile)").Find("lighting").gameObject.GetComponent<ParticleSystem>();

		transform.Find("water").gameObject.SetActive(false);
		transform.Find("Camera").gameObject.SetActive(false);
		transform.Find("water(mobile)").gameObject.SetActive(true);

		m_lighting.Stop();
        m_fishAttackDelay = m_attackDelay;
		m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        // At least one fish must exist by now. For example, ammo 10 and an attack delay of 0.5
        // give floor(10*0.5*60) = 300 steps to full blood.
        m_timeToblood = Mathf.FloorToInt(m_arrFish[0].GetComponent<Fish>().ammo * m_fishAttackDelay * 60);
	}

	/// <summary>
	/// Level 1 rebuilds the fish with the current m_fishCount and level 2 raises it to 10 first;
	/// any other level only records the level.
	/// </summary>
	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch(m_lvl)
		{
		case 1:
			DestroyFish();
			CreateFish();
			break;
		case 2:
			m_fishCount = 10;
			DestroyFish();
			CreateFish();
			break;
		}

	}

    protected override void Update()
    {
        base.Update();
	    UpdateWater();
        UpdateSplash();
        // Reports the fraction of fish ammo already used.
        Achievement69.Progress(AmmoPrc());
    }

	private void CreateFish()
	{
		for (int i = 0; i < m_fishCount; i++)
		{
			// Each fish gets its creation index, which also serves as its render offset, and is
			// parented to the pool.
			m_arrFish.Add(Instantiate(m_fishPref));
			m_arrFish[m_arrFish.Count - 1].GetComponent<Fish>().index = i;
            m_arrFish[m_arrFish.Count - 1].GetComponent<Fish>().SetRenderOffset("", i, true);
			m_arrFish[m_arrFish.Count - 1].transform.parent = transform;
		}
		
	}

	private void DestroyFish()
	{
		for (int i = 0; i < m_arrFish.Count; i++)
		{
			Destroy(m_arrFish[i]);
			m_arrFish[i] = null;
		}
		m_arrFish.Clear();
	}

	void OnDestroy()
	{
		DestroyFish();
	}

	public override void PlayMode()
	{
		base.PlayMode();
		// Total ammo is the fish count times the first fish's ammo, which assumes every fish
		// starts with the same amount.
		m_maxAmmo = m_arrFish.Count * m_arrFish[0].GetComponent<Fish>().ammo;
		m_ammo = m_maxAmmo;
	}

	public override void BuildingMode()
	{
		base.BuildingMode();
		for (int i = 0; i < m_arrFish.Count; i++)
		{
			m_arrFish[i].GetComponent<Fish>().PlayMode();
		}
		StopAttack();
		m_arrPartOnWater.Clear();
        m_blackList.Clear();
        ResetFish();
        m_blookCoof = 0;
        m_fishOnRagdoll = 0;
        // The i--, i++ pair leaves i at 0, so each pass destroys and removes the first splash
        // until the list is empty.
        for (int i = 0; i < m_arrSplashes.Count; i--, i++)
        {
            Destroy(m_arrSplashes[i].gameObject);
            m_arrSplashes[i] = null;
            m_arrSplashes.RemoveAt(i);
        }

		m_lighting.Stop();
	}
	protected override void OnTriggerEnter2D(Collider2D _collider)
    {
		base.OnTriggerEnter2D(_collider);
		
        if (_collider.gameObject.tag == "Player")
        {
            if (m_blackList.IndexOf(_collider.gameObject) >= 0)
            {
                return;
            }

            // A part is added every time it enters, and every fish is told to attack again.
            m_arrPartOnWater.Add(_collider.gameObject);
			AttackRagdoll();
			SetGravity(_collider.gameObject.GetComponent<RagdollPart>(), true);
        }
	}

	private void OnTriggerExit2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player")
        {
			m_arrPartOnWater.Remove(_collider.gameObject);
            m_blackList.Remove(_collider.gameObject);
			SetGravity(_collider.gameObject.GetComponent<RagdollPart>(), false);
            // Fish stop only once the last tracked part has left.
            if (m_arrPartOnWater.Count == 0)
            {
                StopAttack();
                m_blackList.Clear();              
            }
        }
	}



	private void UpdateWater()
	{

	}

	private void AttackRagdoll()
	{
		for (int i = 0; i < m_arrFish.Count; i++)
		{
			m_arrFish[i].GetComponent<Fish>().Attack();
		}
	}

	private void StopAttack()
	{
		for (int i = 0; i < m_arrFish.Count;i++)
		{
			m_arrFish[i].GetComponent<Fish>().StopAttack();
		}
	}

    /// <summary>
    /// Returns the used share of the total fish ammo; two fish holding 3 and 5 of a maximum of 10
    /// each give 1 - 8/20 = 0.6.
    /// </summary>
    private float AmmoPrc()
    {
        float currentVal = 0.0f;
        float maxCurrentVal = 0.0f;

        for (int i = 0; i < m_arrFish.Count; i++)
        {
            currentVal += m_arrFish[i].GetComponent<Fish>().ammo;
            maxCurrentVal += m_arrFish[i].GetComponent<Fish>().GetMaxAmmo();

        }
        
        float res = currentVal / maxCurrentVal;
        res = 1 - res;
        return res;
    }

    private void ResetFish()
    {
        for (int i = 0; i < m_arrFish.Count; i++)
        {
            m_arrFish[i].GetComponent<Fish>().Reset();
        }
    }

	public List<GameObject> arrRogdollPartOnWater
	{
		get{return m_arrPartOnWater;}
	}

	public List<GameObject> blackList
	{
		get{return m_blackList;}
	}

    protected override void Attack(RagdollPart _part, float distance)
    {

        base.Attack(_part, distance);

      }

    public float fishAttackDelay
    {
        get { return m_fishAttackDelay; }

    }

    /// <summary>
    /// Skips dead parts. Otherwise it applies the base weapon hit, reports targets that are only
    /// frozen or only burning to the achievement, and sprays blood in a random direction with the
    /// piranha sound.
    /// </summary>
    public void AttackRagdoll(RagdollPart _part, float distance)
    {
		if ( _part.isDead) {
				return;
			}
		Attack (_part, distance);
		bool IsFrozen = _part.GetRagdoll ().IsFrozen();
		bool IsOnFire = _part.GetRagdoll ().IsOnFire();
		if ((IsOnFire == false) && (IsFrozen == true))
		{
			Achievement70.TrigerCold(this.gameObject);
		}
		if ((IsOnFire == true) && (IsFrozen == false))
		{
			Achievement70.TrigerFire(this.gameObject);
		}
        float angle = UnityEngine.Random.Range(0, 360);
        Vector3 bloodDirection = LightingSegment.SetAngle(new Vector3(1,0,0), angle);
        m_bloodManager.SpawnMinigunBlood(_part.transform.position, bloodDirection);
        SoundManager.PlayPiranhas(1f);
    }

	private void SetGravity(RagdollPart _part, bool _inWater)
	{
	}

	public void AddForcePartsInWater(Rigidbody2D _body)
	{
		_body.AddForce(new Vector3(0, m_waterPush, 0));
	}

	/// <summary>
	/// Leaving the water sets drag to 0, not to whatever drag the body had before it entered.
	/// </summary>
	public void SpeedDownInWater(Rigidbody2D _body, bool _inWater)
	{
		if (_inWater)
		{
			_body.drag = m_speedInWater;
		}
		else
		{
			_body.drag = 0;
		}
	}
    /// <summary>
    /// Spawns and tracks a splash particle system, then places it where a ray from the body toward
    /// the pool's origin first hits a collider.
    /// </summary>
    public void CreateSplash(Rigidbody2D _body)
    {
        GameObject splash =  Instantiate(m_splash);
        m_arrSplashes.Add(splash.GetComponent<ParticleSystem>());
        SoundManager.PlayWaterSplash(1f);
        // The ray is cast from the body towards the pool. Each block below snaps the hit point
        // onto the nearest pool edge of a 3-unit square and turns the splash to face it.
        RaycastHit2D hit = Physics2D.Raycast(_body.position, ((Vector2)transform.position - _body.position).normalized);
        Vector3 splashPos = hit.point;
        if (hit.point.y > transform.position.y)
        {
            if (hit.point.x > transform.position.x)
            {
                if (hit.point.x < transform.position.x + 3)
                {
                    splashPos.y = transform.position.y;
                }
            }
        }
        // The default facing is set after the top-edge check, so that check only moves the
        // position; the later checks override the rotation and one coordinate, and a hit outside
        // every band keeps the raw point.
        splash.transform.eulerAngles = new Vector3(-90, 90, 0);
        if (hit.point.y < transform.position.y - 3)
        {
            if (hit.point.x > transform.position.x)
            {
                if (hit.point.x < transform.position.x + 3)
                {
                    splash.transform.eulerAngles = new Vector3(90, -90, -270);
                    splashPos.y = transform.position.y - 3;
                }
            }
        }
        if (hit.point.x < transform.position.x)
        {
            if (hit.point.y < transform.position.y)
            {
                if (hit.point.y > transform.position.y - 3)
                {
                    splash.transform.eulerAngles = new Vector3(0, -90, -270);
                    splashPos.x = transform.position.x;
                }
            }
        }
        if (hit.point.x > transform.position.x +3)
        {
            if (hit.point.y < transform.position.y)
            {
                if (hit.point.y > transform.position.y - 3)
                {
                    splash.transform.eulerAngles = new Vector3(0, 90, 270);
                    splashPos.x = transform.position.x + 3;
                }
            }
        }
        splash.transform.position = splashPos;
    }
    /// <summary>
    /// Removing at i shifts the next splash into slot i, so i steps back to check it as well.
    /// </summary>
    private void UpdateSplash()
    {
        for (int i = 0; i < m_arrSplashes.Count; i++)
        {

            if (!m_arrSplashes[i].IsAlive())
            {
                Destroy(m_arrSplashes[i].gameObject);
                m_arrSplashes[i] = null;
                m_arrSplashes.RemoveAt(i);
                i--;
            }
        }
    }

    public int fishOnRagdoll
    {
        get { return m_fishOnRagdoll; }
        set { m_fishOnRagdoll = value; }
    }

    /// <summary>
    /// Adds 1/m_timeToblood per call while a fish is on a ragdoll, so with a value of 300 the blend
    /// reaches 1 after 300 calls.
    /// </summary>
    private void UpdateBlood()
    {
        if (m_fishOnRagdoll > 0 && m_blookCoof < 1)
        {
            m_blookCoof += 1f / m_timeToblood;
            m_water.SetBlood(m_blookCoof);
        }
    }

	public ParticleSystem lighting
	{
		get{ return m_lighting;}
	}

	public Water water
	{
		get{return m_water;}
	}
}
