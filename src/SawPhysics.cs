/*
 * Handles the saw body's collisions. While the saw is in its shot state, touching a live player
 * part deals damage through the saw, steps a blood overlay sprite forward, spawns blood, plays a
 * sound and returns the saw to aiming. PlayMode loads the blood sprites and ResetBlood clears
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SawPhysics : MonoBehaviour {

    private Saw m_saw;
    private DecalManager m_bloodManager;

    private Animator m_bloodAnim;
    private int m_bloodId;

    private float m_bloodProgress;
    private List<Sprite> m_bloodList;
    private SpriteRenderer m_bloodSprite;

    private void Start() {
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_bloodAnim = transform.Find("art").Find("saw").Find("blood").GetComponent<Animator>();
        m_bloodSprite = transform.Find("art").Find("saw").Find("blood").GetComponent<SpriteRenderer>();
    }

    private void OnCollisionEnter2D(Collision2D _collistion) {
        if(m_saw.GetState() != BaseWeapon.S_SHOT) {
            return;
        }

        RagdollPart rp = _collistion.gameObject.GetComponent<RagdollPart>();
        if (_collistion.gameObject.tag == "Player" && !rp.isDead) {
            m_saw.DoAttack(rp, 0);
            // Each hit advances the overlay by the list size divided by max ammo, with the index
            // clamped to the list. With 4 sprites and max ammo 8, each hit adds 0.5, so hits 1 to
            // 2 show sprite 0, hits 3 to 4 show sprite 1, and hit 8 shows sprite 3.
            m_bloodProgress += (float)m_bloodList.Count / (float)m_saw.m_maxAmmo;
            int bloodIndex = Mathf.CeilToInt(m_bloodProgress) - 1;
            if(bloodIndex < 0) {
                bloodIndex = 0;
            }
            if(bloodIndex > m_bloodList.Count - 1) {
                bloodIndex = m_bloodList.Count - 1;
            }

            m_bloodSprite.sprite = m_bloodList[bloodIndex];
            // Returning to aim ends this shot, so later contacts are ignored until the saw shoots
            // again.
            m_saw.ChangeState(BaseWeapon.S_AIM);

            Vector3 hitDirrection = new Vector3(1, 0, 0);
            hitDirrection = transform.TransformVector(hitDirrection);
            float angle = LightingSegment.GetAngle(hitDirrection) - 90;
            m_bloodManager.SpawnAllBlood(_collistion.transform.position, hitDirrection, 0.8f, true);
            if(m_saw != null) {
                m_saw.PlayHitSound();
            }       
        }
    }

    public void SetSaw(Saw saw) {
        m_saw = saw;
    }

    public void PlayMode() {
        // One of two skin variants is picked for each play round.
        int skinVariant = Random.Range(0, 2);
        m_bloodList = new List<Sprite>(SkinManager.instance.skin.GetSawSprites(skinVariant));        
    }

    public void ResetBlood() {
        if(m_bloodList != null) {
            m_bloodSprite.sprite = null;
            m_bloodList.Clear();
            m_bloodList = null;
            m_bloodProgress = 0;
        }
        
    }
}
