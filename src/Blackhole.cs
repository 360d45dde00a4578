/*
 * Runs a gravity weapon as a three-state machine (ready, attack, reload) driven from Update.
 * BlackholeSensor reports bodies entering and leaving the trigger through AddRigidBody and
 * RemoveRigidBody, and the first qualifying body that arrives while ready starts an attack. During
 * the attack every held body is pulled toward the center each frame, and ragdoll parts take damage
 * on a fixed delay. When the active time runs out the bodies are released, one of MAX_ATTACKS
 * charges is spent and a reload runs; once all charges are spent the weapon stays in reload until
 * the building-mode reset. A render-texture camera and BlackholeMesh draw a distortion whose
 * strength rises during the attack and falls during reload.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blackhole : BaseWeapon {

    public GameObject           m_blackholeRayPrefab;

    private BlackholeSensor     m_sensor;

    /// <summary>
    /// Bodies currently held by the attack; it may contain destroyed entries, which the per-frame
    /// loops prune as they meet them.
    /// </summary>
    private List <Rigidbody2D>  m_bodies        = new List <Rigidbody2D>();
    private List <GameObject>   m_rays          = new List <GameObject>();

    /// <summary>
    /// True from the body that starts an attack until the reload that ends it; it gates charge
    /// spending and the end sound.
    /// </summary>
    private bool                m_inAttack;

    public float                MAX_ACTIVE_TIME = 5.0f;
    public float                MAX_RELOAD_TIME = 5.0f;

    /// <summary>
    /// Charges per building round; m_attacks counts those spent, and ResetForBuildingMode sets it
    /// back to zero.
    /// </summary>
    public int                  MAX_ATTACKS     = 3;

    private float               m_currDamageDelay;
    /// <summary>
    /// Seconds between damage ticks during an attack.
    /// </summary>
    public float                m_maxDamageDelay = 0.5f;

    private string              m_progressorLayer = "Weapons1Back";

    private int                 m_progressorOrderInLayer = 21;

    private int                 m_attacks;

    private float               m_activeTime;
    private float               m_reloadTime;

    /// <summary>
    /// Together with gravityConstant and ragdollPartMass this sets the pull strength in UpdateSuck.
    /// </summary>
    public int                  blackholeMass = 10000000;

    /// <summary>
    /// State codes stored in m_blackholeState.
    /// </summary>
    private const int           S_ATTACK        = 1;
    private const int           S_RELOAD        = 2;
    private const int           S_READY         = 3;

    /// <summary>
    /// Cap on the distortion strength; rising at 0.1 per second, it is reached 0.5 s into an
    /// attack.
    /// </summary>
    private const float         MAX_DISPLACEMENT = 0.05f;
    private float               m_currDisplacement;

    private const float         gravityConstant = 0.000667f;
    private const float         ragdollPartMass = 1.0f;
    private int                 m_blackholeState;

    private Animator            m_anim;
    private GameObject          m_gravityCenter;
    private GameObject          m_camera;
    private GameObject          m_mesh;
    private BlackholeMesh       m_blackholeMesh;
    private GameObject          m_raysHolder;

    private CircleProgressor    m_progressor;

    public float                m_drag = 1f;

    private AudioReverbZone     _reverbZone;

    private RenderTexture       m_renderTexture;

    protected override void Start () 
    {
        base.Start();

        // The sensor needs this weapon before it can forward any trigger contact.
        m_sensor        = transform.Find("physics_sensor").GetComponent<BlackholeSensor>();
        m_sensor.Init(this);

        m_needFollowRagdollParts = false;

        m_blackholeState   = S_READY;

        m_anim                      = transform.Find("black_hole_animation").GetComponent<Animator>();
        m_gravityCenter             = transform.Find("radius_renderer").gameObject;
        m_camera                    = transform.Find("camera").gameObject;
        m_mesh                      = transform.Find("mesh").gameObject;

        m_reloadTime                = MAX_RELOAD_TIME;

        // A 256 by 256 target with a 20-bit depth buffer: the child camera renders into it, the
        // mesh samples it, and OnDestroy releases it.
        RenderTexture rt            = new RenderTexture(256, 256, 20);
        transform.Find("camera").GetComponent <Camera>().targetTexture = rt;

        m_blackholeMesh = transform.Find("mesh").GetComponent <BlackholeMesh>();
        m_blackholeMesh.SetTexture(rt);
        m_renderTexture = rt;

        // The distortion stays hidden at first, and reload hides it again once the displacement is
        // back to zero.
        m_mesh.SetActive(false);
        m_camera.SetActive(false);

        //progressor
        m_progressor = transform.Find("circle_progressor").GetComponent<CircleProgressor>();
        // This needs m_progressor, so it must come after the lookup above.
        ResetProgressorLayer();

        m_raysHolder = transform.Find("rays_holder").gameObject;

        // Two ray instances sit at the holder's origin; TurnOnRays and TurnOffRays drive them only
        // at level 2.
        for(int i = 0; i < 2; i++)
        {
            GameObject ray = Instantiate(m_blackholeRayPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0.0f, 0.0f, i*180, 0.0f), m_raysHolder.transform); 
            m_rays.Add(ray);
            ray.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // The reverb zone is optional; when present it is enabled only while the idle sound runs.
        _reverbZone  = GetComponentInChildren<AudioReverbZone>();
        if(_reverbZone != null)
        {
            _reverbZone.enabled = false;
        }
    }

    public override void InitLevel (int lvl) 
    {
        m_lvl = lvl;

        // Level 2 raises damage to 1.5 times the base, so a base of 20 becomes 30; level 1 leaves
        // m_damage as it is.
        switch(m_lvl)
        {
            case 1:
                break;
            case 2:
                m_damage = m_baseDamage * 1.5f;
                break;
        }

        m_grid.SetZonesVisible(true, false);
    }

    protected override void Update () 
    {
        switch(m_blackholeState)
        {
            // The distortion fades at 0.1 per second, so from the 0.05 cap it takes 0.5 s before
            // the mesh and camera are switched off.
            case S_RELOAD:
                m_reloadTime += Time.deltaTime;

                m_currDisplacement -= Time.deltaTime * 0.1f;
                if(m_currDisplacement < 0.0f)
                {
                    m_currDisplacement = 0.0f;
                    m_mesh.SetActive(false);
                    m_camera.SetActive(false);
                }
                m_blackholeMesh.SetDisplacement(m_currDisplacement);

                // A new attack is allowed only after 5 s of reload and while charges remain; after
                // the third attack the state stays in reload.
                if(m_reloadTime > MAX_RELOAD_TIME && m_attacks < MAX_ATTACKS)
                {
                    ChangeBlackholeState(S_READY);
                }

            break;

            case S_READY:
            break;

            case S_ATTACK:
                m_activeTime += Time.deltaTime;

                m_currDisplacement += Time.deltaTime * 0.1f;

                m_currDamageDelay += Time.deltaTime;

                if(m_currDisplacement > MAX_DISPLACEMENT)
                {
                    m_currDisplacement = MAX_DISPLACEMENT;
                }

                // During a fatality, the attack timer still advances so the state can end, but no
                // damage or pull is applied and the distortion is not updated.
                if(Game.state == Game.FATALITY_MODE)
                {
                    if(m_activeTime > MAX_ACTIVE_TIME)
                    {
                        ChangeBlackholeState(S_RELOAD);
                    }
                    return;
                }

                // m_currDamageDelay is set to m_maxDamageDelay when the attack begins, so the
                // first attack frame already passes this check and damage lands at once, then
                // every 0.5 s after.
                if(m_currDamageDelay > m_maxDamageDelay)
                {
                    m_currDamageDelay = 0.0f;
                    DealDamageToAllParts();
                }

                m_blackholeMesh.SetDisplacement(m_currDisplacement);

                UpdateSuck();

                if(m_activeTime > MAX_ACTIVE_TIME)
                {
                    ChangeBlackholeState(S_RELOAD);
                }
            break;
        }
    }

    /// <summary>
    /// Sets the state and runs its entry actions; S_READY has none, so entering it only changes the
    /// stored state.
    /// </summary>
    private void ChangeBlackholeState(int newState)
    {
        m_blackholeState = newState;
        switch(m_blackholeState)
        {
            case S_RELOAD:
                StopSuck();

                // The end sound only plays, and a charge is only spent, if an attack actually ran.
                // A reload entered from a reset does neither. The charge is spent when the attack
                // ends, not when it starts.
                if(m_inAttack)
                {
                    SetActiveIdleSound(false);
                    m_attacks ++;
                    if(m_attacks == MAX_ATTACKS)
                    {
                        Achievement47.Progress();
                    }
                }

                m_inAttack          = false;

                m_reloadTime        = 0.0f;
                m_anim.SetBool("active", false);
                TurnOffRays();
            
                // The progressor shows the charges that remain.
                m_progressor.SetVals(MAX_ATTACKS - m_attacks, MAX_ATTACKS);
            break;

            case S_READY:

            break;

            case S_ATTACK:
                m_anim.SetBool("active", true);
                TurnOnRays();

                m_activeTime                = 0.0f;
                m_currDamageDelay           = m_maxDamageDelay;

                Achievement30.AddActivation(Time.time);

                Achievement78.Progress(m_gridElement.GetWeaponType());
            break;
        }

    }

    /// <summary>
    /// Called by the sensor for each entering body. A body can start an attack only while the
    /// weapon is ready and turnOn is true; during an attack every body is taken in regardless of
    /// turnOn, and during reload none is. Bodies already in the list are ignored, so gravity and
    /// drag are set once per body.
    /// </summary>
    public void AddRigidBody(Rigidbody2D body, bool turnOn = true)
    {
        if((m_blackholeState == S_READY && turnOn) || m_blackholeState == S_ATTACK)
        {

            if(!m_inAttack)
            {
                m_inAttack = true;

                m_activeTime = 0.0f;

                ChangeBlackholeState(S_ATTACK);

                SetActiveIdleSound(true);
            }

            if(!m_bodies.Contains(body))
            {
                m_bodies.Add(body);
                
                // Gravity is switched off and drag is set so only the pull from UpdateSuck moves
                // the body; StopSuck later sets gravity back to 1 and drag to 0.
                body.gravityScale = 0.0f;
                body.drag         = m_drag;

                if(body.gameObject.GetComponent<MonstroSensor>())
                    Achievement105.Progress();
                Suriken _suriken = body.GetComponent<Suriken>();
                if(_suriken)
                {
                    Achievement67.Progress();
                }
            }
        }
    }

    /// <summary>
    /// List.Remove drops the first matching entry, so passing null removes the first destroyed body
    /// still in the list.
    /// </summary>
    public void RemoveRigidBody(Rigidbody2D body)
    {
        m_bodies.Remove(body);
    }

    /// <summary>
    /// Each tick damages every ragdoll part in the list once; bodies without a RagdollPart, such as
    /// bullets, are only pulled and never damaged.
    /// </summary>
    private void DealDamageToAllParts()
    {
        float totalDamage = 0.0f;

        int len           = m_bodies.Count;
        if(len > 0)
        {
            // Removing a null shifts the list, so the index steps back to the element after it.
            for(int i = 0; i < m_bodies.Count; i++)
            {
                Rigidbody2D  body = m_bodies[i];
                if(body == null)
                {
                    RemoveRigidBody(body);          
                    i--;
                    continue;
                }

                RagdollPart  part = body.GetComponent<RagdollPart>();

                if(part)
                {
                    totalDamage   += part.GetRagdoll().DealDamage(part.GetPartType(), m_damage, m_gridElement.GetWeaponType(), new Vector2(0.0f, 0.0f), false, gameObject);
                    // i/3 is zero only for i = 0, 1 or 2, so blood spawns for the first three
                    // bodies in the list on each tick.
                    if(i/3==0)
                    {
                        Vector3 normal = new Vector3();
                        normal = LightingSegment.SetAngle(normal, Random.Range(0,360));
                        Game.instance.decalManager.SpawnAllBlood(part.transform.position, normal, 1.3f, true, true);
                    }
                }
            }
        }

        // Each damage tick that finds the ragdoll dead sets the active time back to zero, so while
        // ticks keep running the attack cannot reach MAX_ACTIVE_TIME; the animation object also
        // moves to the fatality layer.
        if(m_ragdoll.isDead())
        {
            //reset layers
            m_activeTime = 0.0f;
            Functions.ChangeLayer(m_anim.gameObject, "fatality");
            return;
        }
    }

    /// <summary>
    /// Pulls each held body toward the radius_renderer child with a strength that falls off with
    /// the square of the distance.
    /// </summary>
    public void UpdateSuck()
    {
        int len = m_bodies.Count;

        if(len > 0)
        {
            for(int i = 0; i < m_bodies.Count; i++)
            {
                Rigidbody2D body = m_bodies[i];

                if(body == null)
                {
                    RemoveRigidBody(body);
                    i--;
                    continue;
                }

                float  dist = (m_gravityCenter.transform.position - body.transform.position).magnitude;
                // g = 0.000667 * 10000000 * 1 / dist² = 6670 / dist²; at dist 10 that gives 66.7,
                // and below about 8.17 units it passes the cap of 100.
                float  g    = gravityConstant * blackholeMass * ragdollPartMass / (dist * dist);

                if(g > 100.0f)
                {
                    g = 100.0f;
                }

                Vector2 dir            = (m_gravityCenter.transform.position - body.transform.position).normalized;

                Vector2 force          = dir * g; 
                // The deltaTime * 60 factor keeps the pull per second close to frame-rate
                // independent; at 60 fps the factor is 1, so the impulse is g / 20, at most 5.
                force *= Time.deltaTime * 60.0f;

                body.AddForce(force / 20.0f, ForceMode2D.Impulse);
                // A constant torque of 1 each frame keeps held bodies spinning.
                body.AddTorque(1.0f);
            }
        }
    }


    /// <summary>
    /// Releases every held body, empties the list and marks the ragdoll as out of the black hole;
    /// it runs on every entry to reload and on the building-mode reset.
    /// </summary>
    public void StopSuck()
    {
        int len = m_bodies.Count;
        for(int i = 0; i < len; i++)
        {
            Rigidbody2D body = m_bodies[i];

            if(body != null)
            {
                body.gravityScale = 1.0f;
                body.drag         = 0.0f;
            }
        }

        m_bodies.Clear();

        Ragdoll      ragdoll = Game.instance.GetRagdoll();
        if(ragdoll)
        {
            ragdoll.SetInBlackhole(false);
        }

        Achievement105.Reset();
    }

    protected override void Attack(RagdollPart _part, float distance) 
    {
        Shot(_part, distance, true);
        OnShot(_part, distance);
    }

    void OnDestroy()
    {
        // The render texture made in Start is released with the weapon.
        if(m_renderTexture != null)
        {
            m_renderTexture.Release();
        }
    }

    protected override void ResetForBuildingMode() 
    {
        m_mesh.SetActive(false);
        m_camera.SetActive(false);
        m_raysHolder.SetActive(false);

        StopSuck();

        // A running attack ends here and spends its charge, so m_attacks is reset to zero only
        // after this call. During a fatality the reload is skipped, but the attack ends all the same.
        if (Game.state != Game.FATALITY_MODE)
        {
            ChangeBlackholeState(S_RELOAD);
        }
        else
        {
            m_inAttack = false;
            m_blackholeState = S_READY;
        }

        // Full charges are shown here even though the reload above displayed the remaining count.
        m_progressor.SetVals(MAX_ATTACKS, MAX_ATTACKS);

        m_attacks = 0;
        SetActiveIdleSound(false);

        if(Game.state != Game.FATALITY_MODE) //Fix for Entering building when FATALITY 
        {
            // This undoes the fatality layer set in DealDamageToAllParts.
            if ( m_anim.gameObject.layer != LayerMask.NameToLayer("Default"))
            {
                Functions.ChangeLayer( m_anim.gameObject, "Default");
            }
        }
    }

    /// <summary>
    /// At level 2 the ray holder that building mode hid is shown again, with its rays off until an
    /// attack starts. Every level returns to ready, so spent charges no longer block attacks.
    /// </summary>
    protected override void ResetForPlayMode() 
    {
        if(m_lvl == 2)
        {
            m_raysHolder.SetActive(true);
            TurnOffRays();
        }

        ChangeBlackholeState(S_READY);
    }

    private void TurnOnRays()
    {
        if(m_lvl == 2)
        {
            for(int i = 0; i < m_rays.Count; i++)
            {
                m_rays[i].GetComponent <BlackholeRay>().TurnOn();
            }
        }
    }

    private void TurnOffRays()
    {
        if(m_lvl == 2)
        {
            for(int i = 0; i < m_rays.Count; i++)
            {
                m_rays[i].GetComponent <BlackholeRay>().TurnOff();
            }
        }
    }

    /// <summary>
    /// Starting loops the idle sound, plays the start sound and enables reverb. Stopping plays the
    /// end sound only if the source was playing, so a stop with nothing running is silent.
    /// </summary>
    public void SetActiveIdleSound(bool value)
    {
        if(value)
        {
            if (_audioSource != null)
            {
                SoundManager.SetIdleSound(_audioSource, WeaponSoundType.BLACKHOLE_IDLE, 1f, true, 1f);
                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.BLACKHOLE_START, 0.7f, true);
            }
            if(_reverbZone!=null)
            {
                _reverbZone.enabled = true;
            }
        }
        else
        {
            if (_audioSource != null && _audioSource.isPlaying)
            {
                _audioSource.Stop();
                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.BLACKHOLE_END, 0.7f, true);
            }
            if(_reverbZone!=null)
            {
                _reverbZone.enabled = false;
            }
        }
    }

    /// <summary>
    /// Finds the progressor by name instead of using m_progressor, and applies the fixed order in
    /// layer of 21.
    /// </summary>
    public override void SetProgressorLayer(string _layerName)
    {
        base.SetProgressorLayer(_layerName);
        CircleProgressor _circleProgressor = transform.Find("circle_progressor").GetComponent<CircleProgressor>();
        _circleProgressor.SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();

        // While m_isInMouse is set, the progressor's layer is left unchanged.
        if(m_isInMouse)
            return;
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }
}
