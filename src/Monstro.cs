/*
 * Drives a jumping bug that is released through a door. BuildingMode hides it at its start
 * position, and PlayMode opens the door, makes its body dynamic and resets its jump direction. In
 * play, a downward raycast sets the jump animation trigger near walls, Jump launches the bug, and
 * MonstroSensor calls Jump, ChangeDirection and Bite on contact. Bite deals damage with a
 * cooldown, and once ammo runs out the bug dies and bursts into pieces. Freeze and burn are timed
 * states with particle effects, and each mode switch restores the body, the effects and the burst
 * pieces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monstro : BaseWeapon {
    
    /// <summary>
    /// Set only by Bite when ammo runs out and cleared by BuildingMode; while it is true, most
    /// actions return at once.
    /// </summary>
    private bool m_isDead;

    /// <summary>
    /// Captured in PlayMode from the body's position, and restored by UpdateFall and BuildingMode.
    /// </summary>
    private Vector2 m_startBugPos = new Vector2();
    private Animator m_doorAnim;
    private Animator m_bugAnim;
    private GameObject m_bug;
    private Rigidbody2D m_bugBody;
    private GameObject m_particle;

    //freez
    private SpriteRenderer m_iceSprite;
    private bool m_inFreez;
    /// <summary>
    /// Seconds since the last Freez; the bug thaws once this passes MAX_FREEZ_TIME.
    /// </summary>
    private float m_currFreezTime;
    private const float MAX_FREEZ_TIME = 5f;

    //fire
    private bool m_onFire;
    private float m_currFireTime;
    private const float MAX_FIRE_TIME = 3f;

    //jump
    private Vector2 m_direction = new Vector2(1, 1);
    private Vector2 m_baseDirection = new Vector2(1, 1);
    private Vector2 m_baseScale = new Vector2(1, 1);
    /// <summary>
    /// Impulse size of the next jump. Jump and SetJumpParameters pick 7 or 8, because the integer
    /// Random.Range excludes its maximum, and ChangeDirection divides it by 1.5.
    /// </summary>
    private float m_speed = 8f;

    //attack
    private float m_attackeOffset;

    //particles
    private ParticleSystem m_iceSpark;
    private ParticleSystem m_fire1;
    private ParticleSystem m_fire2;
    private ParticleSystem m_bugBoom;

    //boom
    private GameObject m_boom;
    /// <summary>
    /// Parallel lists: index a in both refers to the same burst piece, so they must be filled and
    /// cleared together.
    /// </summary>
    private List<Rigidbody2D> m_boomParts = new List<Rigidbody2D>();
    private List<Vector2>  m_boomPartsStartPos = new List<Vector2>();

    //arrow border
    private GameObject m_border;
    private GameObject m_borderBack;

    //raycast
    private RaycastHit2D[] m_arrReacast;
    private float m_raycastOffset;

    protected override void Start() {
        base.Start();
        // Every lookup below depends on these exact child names; a missing child throws here.
        m_bug = transform.Find("Bugs").gameObject;
        m_needFollowRagdollParts = false;

        m_bugAnim = m_bug.transform.Find("bug").GetComponent<Animator>();
        m_doorAnim = transform.Find("Bugs_dor 1 (1)").gameObject.GetComponent<Animator>();
        m_bugBody = m_bug.GetComponent<Rigidbody2D>();

        // The bug stays inactive until PlayMode turns it on.
        m_bug.SetActive(false);

        // Starting with the full delay means the first bite comes no sooner than m_attackDelay
        // after play begins.
        m_attackeOffset = m_attackDelay;
        m_attackEnded = m_bug.transform.Find("bug").gameObject.GetComponent<AttackEnded>();
        m_particle = m_bug.transform.Find("bug").Find("part").gameObject;
        m_particle.SetActive(false);
        m_boom = transform.Find("Bugs").Find("boom").gameObject;
        m_boom.SetActive(false);

        m_iceSprite = transform.Find("Bugs").Find("ice").GetComponent<SpriteRenderer>();
        m_iceSpark = transform.Find("Bugs").Find("ice").Find("ice_sparks").GetComponent<ParticleSystem>();
        m_fire1 = transform.Find("Bugs").Find("fire").GetComponent<ParticleSystem>();
        m_fire2 = transform.Find("Bugs").Find("fire_2").GetComponent<ParticleSystem>();
        m_bugBoom = transform.Find("Bugs").Find("bug_boom").GetComponent<ParticleSystem>();
        m_bugBoom.Stop();
        m_fire1.Stop();
        m_fire2.Stop();
        m_iceSpark.Stop();

        // Direction and facing are chosen once here, so every play round of this instance starts
        // the same way.
        SetJumpParameters();

        m_border = transform.Find("Bugs_dor 1 (1)").gameObject;
        m_borderBack = transform.Find("Bugs_dor 1 (1)").Find("back").gameObject;
        

    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                break;
        }
    }

    protected override void Update() {
        base.Update();

        if (Game.state == Game.BUILD_MODE)
        {
            return;
        }

        if(m_isDead) {
            return;
        }

        m_attackeOffset -= Time.deltaTime;

        UpdateFall();
        UpdateRaycast();

        //freezing
        if (m_inFreez) {
            // Each timer advances in both branches. A bug that is frozen and burning therefore
            // ages each effect twice per frame, e.g. it thaws after 2.5 seconds instead of 5.
            m_currFreezTime += Time.deltaTime;
            m_currFireTime += Time.deltaTime;
            if(m_currFreezTime > MAX_FREEZ_TIME) {
                StopFreez();
            }
        } else {
            // After thawing, the ice overlay fades at 2 alpha per second, so a fully opaque
            // overlay is gone in half a second.
            if (m_iceSprite.color.a > 0) {
                m_iceSprite.color = new Color(1, 1, 1,m_iceSprite.color.a - Time.deltaTime * 2f);
            }           
        }

        //burning
        if(m_onFire) {
            m_currFireTime += Time.deltaTime;
            m_currFreezTime += Time.deltaTime;
            if(m_currFireTime > MAX_FIRE_TIME) {
                StopBurn();
            }
        }
    }

    public void Freez() {
        if(m_isDead) {
            return;
        }
        if(m_iceSpark.isStopped) {
            m_iceSpark.Play();            
        }
        // Each call halves the current velocity. Calling again while frozen halves it again and
        // restarts the five-second timer.
        m_bugBody.velocity *= 0.5f;
        m_inFreez = true;
        m_currFreezTime = 0;
        m_iceSprite.color = new Color(1, 1, 1, 1);
        m_bugAnim.SetBool("frozen", true);
    }

    public void StopFreez(bool zeroAlpha = false) {
        if(m_isDead) {
            return;
        }
        if(!m_iceSpark.isStopped) {
            m_iceSpark.Stop();
        }
        // Thawing launches a new jump at once and clears the poison animation flag.
        m_inFreez = false;
        Jump();
        ExitPoisonFun();
        m_bugAnim.SetBool("frozen", false);

        // With zeroAlpha the overlay vanishes at once instead of fading in Update.
        if(zeroAlpha) {
            m_iceSprite.color = new Color(1, 1, 1, 0);
        }
    }

    public bool GetInFreez() {
        return m_inFreez;
    }

    private void UpdateFall() {
        if(m_attackEnded.IsEnded()) {
            // The flag is reset first, so the move back to the start happens only once per signal.
            m_attackEnded.Reset();
            m_bugBody.position = m_startBugPos;
            // The bug is deactivated through the Hide coroutine rather than directly.
            StartCoroutine(Hide(m_bug, 0f));
        }
    }

    public override void PlayMode() {
        base.PlayMode();
        m_doorAnim.SetTrigger("open");
        m_bug.SetActive(true);
        m_bugBoom.Stop();
        // The start position is read while the body is still kinematic, before physics moves it.
        m_startBugPos = m_bugBody.position;
        m_bugBody.isKinematic = false;

        // Direction and scale come back from the base values, so a flip made in the last round
        // does not carry over.
        ResetJumpParameters();

        // Burst parts and their start positions are taken anew on each play-mode entry.
        m_boomParts.Clear();
        m_boomPartsStartPos.Clear();
        for(int a = 0; a < m_boom.transform.childCount; a++) {
            m_boomParts.Add(m_boom.transform.GetChild(a).gameObject.GetComponent<Rigidbody2D>());
            m_boomPartsStartPos.Add(m_boom.transform.GetChild(a).gameObject.GetComponent<Rigidbody2D>().position);
        }

        if(!m_fire2.isStopped) {
            m_fire2.Stop();
        }
        if(!m_fire1.isStopped) {
            m_fire1.Stop();
        }
        if(!m_iceSpark.isStopped) {
            m_iceSpark.Stop();
        }
        Achievement111.AddMonster();

        // The door's sorting layers swap between modes: Back in play, Weapons1Back in building
        // mode.
        m_border.GetComponent<Renderer>().sortingLayerName = "Back";
        m_borderBack.GetComponent<Renderer>().sortingLayerName = "Back";
    }

    public override void BuildingMode() {
        // Thaw first with zero alpha; the bug is alive again first, or StopFreez would return early.
        m_isDead = false;
        StopFreez(true);
        
        base.BuildingMode();
        m_doorAnim.SetTrigger("close");
        m_bugAnim.Play("Bug_drop");
        m_bugBody.velocity = Vector2.zero;
        // Kinematic with zero velocity, so the bug stays at its start position until the next
        // PlayMode.
        m_bugBody.isKinematic = true;
        m_bugBody.gravityScale = 1f;
        m_bugBody.drag = 0f;

        m_bugBody.position = m_startBugPos;
        StartCoroutine(Hide(m_bug, 0f));

        // Reset raycast and attack timers so the next play round starts as the first did.
        m_raycastOffset = 0;  
        m_attackeOffset = m_attackDelay;
        m_particle.SetActive(false);
        // Burst pieces hidden by Boom are reactivated and put back at the positions stored in
        // PlayMode; this relies on both lists having the same length.
        for(int a = 0; a < m_boomParts.Count; a++) {
            m_boomParts[a].gameObject.SetActive(true);
            m_boomParts[a].position = m_boomPartsStartPos[a];
        }
        // The burst container is hidden after a short delay, once its pieces have been
        // repositioned.
        StartCoroutine(Hide(m_boom,0.01f));

        m_border.GetComponent<Renderer>().sortingLayerName = "Weapons1Back";
        m_borderBack.GetComponent<Renderer>().sortingLayerName = "Weapons1Back";
    }

    private IEnumerator Hide(GameObject _obj, float _time) {
        yield return new WaitForSeconds(_time);
        _obj.SetActive(false);
    }

    public void Jump() {
        if(m_isDead) {
            return;
        }
        // Velocity is zeroed first so the impulse alone sets the jump. For example, direction
        // (0.5, 1) with speed 8 gives (4, 8) divided by the body's mass, whatever the earlier
        // motion.
        m_bugBody.velocity = Vector2.zero;
        m_bugBody.AddForce(m_direction * m_speed, ForceMode2D.Impulse);
        // The next jump's speed is drawn after this jump, which also undoes any reduction made by
        // ChangeDirection.
        m_speed = Random.Range(7, 9);
        WeaponSound.PlayBugJump(_audioSource, 0.25f);
    }

    private void UpdateRaycast() {
        if(m_isDead) {
            return;
        }
        m_raycastOffset -= Time.deltaTime;
        // Throttles ground checks: 0.1 seconds between casts, or one second after a jump.
        if(m_raycastOffset > 0) {
            return;
        }
        m_raycastOffset = 0.1f;
        // Only hits tagged walls within 1.2 of the 1.3 cast count. The first such hit sets the
        // jump trigger and lengthens the wait to one second.
        m_arrReacast = Physics2D.RaycastAll(m_bugBody.position, Vector2.down, 1.3f);
        for (int a = 0; a < m_arrReacast.Length; a++) {
            if (m_arrReacast[a].collider.gameObject.tag == "walls" && m_arrReacast[a].distance <= 1.2f) {
                m_bugAnim.SetTrigger("jump");
                m_raycastOffset = 1f;
                break;
            }
        }
        m_arrReacast = null;
    }

    public void ChangeDirection() {
        if(m_isDead) {
            return;
        }
        // A flip weakens the following jump, e.g. speed 8 becomes about 5.33 until Jump draws a
        // new value.
        m_speed /= 1.5f;
        m_direction.x *= -1;
        // Negating the body's x scale mirrors the bug to face its new direction.
        m_bug.transform.localScale = new Vector3(m_bug.transform.localScale.x * -1, m_bug.transform.localScale.y, m_bug.transform.localScale.z);
        // Effect children get the opposite x sign to the flipped body, as in ResetJumpParameters.
        m_bug.transform.Find("ice").Find("ice_sparks").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1); ;
        m_bug.transform.Find("fire_2").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
        m_bug.transform.Find("fire").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
        m_bug.transform.Find("bug_boom").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
    }

    public bool IsFrozen() {
        return m_inFreez;
    }

    public void Bite(RagdollPart _body) {
        if(m_isDead) {
            return;
        }
        // Contacts during the cooldown are ignored.
        if (m_attackeOffset <= 0){
            Attack(_body, 0);
            Achievement107.Progress(gameObject);
            Game.instance.decalManager.SpawnAllBlood(m_bugBody.transform.position, m_bugBody.velocity, 1, true);
            m_attackeOffset = m_attackDelay;
            // Once m_ammo is zero or less after the attack, the bug dies: it stops, turns
            // kinematic, shows its death particle and bursts.
            if (m_ammo <= 0) {
                m_isDead = true;
                m_bugAnim.SetTrigger("dead");
                m_particle.SetActive(true);
                m_bugBody.isKinematic = true;
                m_bugBody.velocity = Vector2.zero;
                Boom();
                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.MONSTER_DIE);

                
            }
            else
            {
                WeaponSound.PlayBugAttack(_audioSource, 1);
            }
        }
    }

    private void SetJumpParameters() {
        // Even odds of starting right with scale x 1 or left with scale x -1; each jump moves 0.5
        // sideways for each unit upward.
        if (Random.Range(0, 100) < 50){
            m_baseDirection.Set(0.5f, 1f);
            m_baseScale = new Vector3(1, 1, 1);
        }
            
        else {
            m_baseDirection.Set(-0.5f, 1f);
            m_baseScale = new Vector3(-1, 1, 1);
        }
        m_speed = Random.Range(7, 9);
    }

    private void ResetJumpParameters() {
        m_direction = m_baseDirection;
        m_bug.transform.localScale = m_baseScale;
        // Effect children take the opposite x sign to the body, as in ChangeDirection.
        m_bug.transform.Find("ice").Find("ice_sparks").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1); ;
        m_bug.transform.Find("fire_2").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
        m_bug.transform.Find("fire").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
        m_bug.transform.Find("bug_boom").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
    }

    private void Boom() {
        m_boom.SetActive(true);
        float x, y;
        Ragdoll ragdoll = null;
        // Only level 2 looks up the ragdoll, to poison it on the burst.
        if(m_lvl == 2) {
            ragdoll = p_game.GetRagdoll();
        }
        for (int a = 0; a < m_boomParts.Count; a++) {
            // Each piece gets an impulse with both axes in [1, 2), but each axis is replaced by -1
            // with even odds. For example, x 1.4 and y -1 sends a piece right and down.
            x = Random.Range(1f, 2f);
            y = Random.Range(1f, 2f);
            if(Random.Range(0, 100) < 50) {
                x = -1;
            }
            if(Random.Range(0, 100) < 50) {
                y = -1;
            }
            m_boomParts[a].AddForce(new Vector2(x, y), ForceMode2D.Impulse);
            // On level 2, poison is applied and the burst particle is played inside the loop, so
            // both repeat once per piece.
            if(m_lvl == 2) {
                if(ragdoll) {
                    ragdoll.PutOnPoison(m_bug.transform.position, 1f);
                }              
                m_bugBoom.Play();
            }
            // Each piece disappears after its own random delay of one to two seconds.
            StartCoroutine(Hide(m_boomParts[a].gameObject, Random.Range(1f, 2f)));
        }
        // StopBurn has no death check, so it still stops the flames here after m_isDead is set.
        StopBurn();
    }

    public void EnterPoisonFun() {
        m_bugAnim.SetBool("in_poison", true);
    }

    public void ExitPoisonFun() {
        m_bugAnim.SetBool("in_poison", false);
    }

    public void Teleportation(GameObject _teleport) {
        // Pushes the bug away from the teleport according to where the teleport is placed: up from
        // a floor, right from a left wall, left from a right wall, and not at all from a ceiling
        // or any unlisted placement.
        switch(_teleport.GetComponent<GridElement>().GetMyPlacement()) {
            case GridElement.PLACEMENT_FLOOR:
                AddImpulse(new Vector2(0, 1));
                break;
            case GridElement.PLACEMENT_CEILING:
                break;
            case GridElement.PLACEMENT_L_WALL:
                AddImpulse(new Vector2(2, 0));
                break;
            case GridElement.PLACEMENT_R_WALL:
                AddImpulse(new Vector2(-2, 0));
                break;
        }
    }

    public void AddImpulse(Vector2 _impuls) {
        m_bug.GetComponent<Rigidbody2D>().AddForce(_impuls, ForceMode2D.Impulse);
    }

    public Vector2 GetPosition() {
        return m_bugBody.position;
    }

    public void Kick(Vector2 dir) {
        m_bugBody.AddForce(dir, ForceMode2D.Impulse);
    }

    public void Burn() {
        if(m_isDead) {
            return;
        }
        // Each call restarts the three-second burn. Particles are started only if stopped, so
        // repeated calls do not restart them.
        m_onFire = true;
        m_currFireTime = 0;
        if(m_fire2.isStopped) {
            m_fire2.Play();
        }
        if(m_fire1.isStopped) {
            m_fire1.Play();
        }
    }

    public void StopBurn() {
        m_onFire = false;
        if(!m_fire2.isStopped) {
            m_fire2.Stop();
        }
        if(!m_fire1.isStopped) {
            m_fire1.Stop();
        }
    }
}
