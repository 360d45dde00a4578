/*
 * Acid gun weapon. OnShot starts the attack animation, an AcidAttackTriger on the moving part then
 * signals when to fire, and Update spawns an acid bullet pushed along the last aim. When the
 * AttackEnded flag reports that the animation has finished, the weapon goes back to aiming.
 * Spawned bullets are tracked so that building mode or DestroyBullet can remove them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Poison : BaseWeapon {

    public GameObject m_bullet;
    public float m_shotForce;
    public float m_bulletDamage = 1;

    //hidden
    private GameObject m_shotPos;
    private Animator m_anim;    
    private AcidAttackTriger m_triger;
    private SimpleProgressor m_progressor;

    private List<GameObject> m_bullets = new List<GameObject>();

    

    protected override void Start() {        
        base.Start();
        m_weaponObj = transform.Find("move").gameObject;
        m_anim = m_weaponObj.GetComponent<Animator>();
        m_triger = m_weaponObj.GetComponent<AcidAttackTriger>();
        m_attackEnded = m_weaponObj.GetComponent<AttackEnded>();
        m_shotPos = m_weaponObj.transform.Find("attack_pos").gameObject;
        m_progressor = transform.Find("move").Find("progressor").GetComponent<SimpleProgressor>();
    }

    public override void InitLevel(int lvl) {
        m_lvl = lvl;
        switch (m_lvl) {
            case 1:
                break;
            case 2:
                m_gridElement.SetMyPlacementMode(253);
                break;
        }
        m_grid.SetZonesVisible(true);
    }

    protected override void Update () {
        // Both checks are skipped while a fatality is pending. Each flag is reset right after it
        // is handled, so each signal acts only once.
        if(m_attackEnded.IsEnded() && m_state != S_FATALITY_WAIT) {            
            m_attackEnded.Reset();
            ChangeState(S_AIM);
        }

        if(m_triger.NeedAttack() && m_state != S_FATALITY_WAIT) {
            // The progressor shows the current ammo before the bullet spawns.
            m_progressor.SetVals(m_ammo, m_maxAmmo);
            CreateBullet();
            m_triger.Reset();
        }
	}

    private void CreateBullet() {
        var bullet = Instantiate(m_bullet, m_shotPos.transform.position, new Quaternion());
        bullet.GetComponent<AcidBullet>().Init(gameObject, m_damage);
        bullet.name = "acid";
        var rb = bullet.GetComponent<Rigidbody2D>();
        // The force is m_lastAim scaled by m_shotForce, applied once with the default force mode.
        Vector2 force = m_lastAim;
        force *= m_shotForce;
        rb.AddForce(force);
        m_bullets.Add(bullet);

        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.POISONGUN_SHOOT);
    }

    protected override void OnShot(RagdollPart _part, float distance) {
        m_anim.SetTrigger("need_attack");
    }

    protected override void ResetForBuildingMode() {
        m_progressor.SetVals(1, 1);
        m_anim.Play("idle");
        for(int a = 0; a < m_bullets.Count; a ++) {
            Destroy(m_bullets[a]);
        }
        m_bullets.Clear();
    }

    public void DestroyBullet(GameObject b) {
        Destroy(b);
        // Removing the bullet from the list keeps ResetForBuildingMode from destroying it a second
        // time.
        m_bullets.Remove(b);
    }
}
