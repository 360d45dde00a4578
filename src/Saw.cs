/*
 * Rotating saw weapon. In play mode its physics body spins at m_rotationSpeed from its initial
 * angle, and SawPhysics reports hits back through DoAttack. Building mode stops the saw and
 * restores its angle, progressor and blood. The sign of the rotation speed sets the direction, and
 * ChangeDirrection keeps the saw and arrow animators in step with it.
 */
using UnityEngine;

public class Saw : BaseWeapon {

    [Space(20)]
    private Rigidbody2D m_rigidbody;

    private CircleProgressor m_progressor;
    private SawPhysics m_physics;
    private Animator m_anim;
    private Animator m_dirrectionArrowAnim;
    private SpriteRenderer m_dirrectionSprite;
    private string m_progressorLayer = "Weapons1Back";
    private int m_progressorOrderInLayer = 21;

    protected override void Start () {
        base.Start();
        m_needFollowRagdollParts = false;

        m_rigidbody = transform.Find("physics").GetComponent<Rigidbody2D>();
        // The starting angle is stored here and restored by both mode resets.
        m_initRotation = transform.eulerAngles.z;
        m_physics = transform.Find("physics").GetComponent<SawPhysics>();
        m_physics.SetSaw(this);
        m_anim = transform.Find("physics").Find("art").GetComponent<Animator>();
        m_dirrectionSprite = transform.Find("rotation_direction").GetComponent<SpriteRenderer>();
        m_dirrectionArrowAnim = transform.Find("rotation_direction").GetComponent<Animator>();
        m_progressor = transform.Find("circle_progressor").GetComponent<CircleProgressor>();

        ResetProgressorLayer();

        // Two flips leave the rotation sign unchanged but push the matching clockwise flag to both
        // animators.
        ChangeDirrection();
        ChangeDirrection();
    }

    public override void InitLevel(int lvl) {
        m_lvl = lvl;
        switch (m_lvl) {
            case 1:
            break;
            case 2:
            // Level 2 sets the ammo multiplier to 1.5.
            m_maxAmmoMultipler = 1.5f;
            break;
        }
        

        m_grid.SetZonesVisible(true);
    }

    public void DoAttack(RagdollPart _part, float distance) {
        Achievement25.Start();
        Achievement26.Start();
        Attack(_part, distance);
        // The circular progressor is updated after the attack, from the current ammo.
        m_progressor.SetVals(m_ammo, m_maxAmmo);        
    }

    protected override void HideWeapon() {
        // Turning kinematic off hands the body over to physics.
        m_rigidbody.isKinematic = false;
    }

    protected override void ResetForPlayMode() {
        m_dirrectionSprite.enabled = false;
        m_rigidbody.velocity = Vector2.zero;
        m_rigidbody.angularVelocity = 0;
        m_rigidbody.isKinematic = true;
        // The angle is reset while the body is kinematic, and only then is the spin applied.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, m_initRotation);
        m_rigidbody.angularVelocity = m_rotationSpeed;
        // SawPhysics needs this call to load its blood sprites before any hit.
        m_physics.PlayMode();
    }

    protected override void ResetForBuildingMode() {
        m_dirrectionSprite.enabled = true;
        m_rigidbody.velocity = Vector2.zero;
        m_rigidbody.angularVelocity = 0;
        m_rigidbody.isKinematic = true;
        // Building mode shows a full bar.
        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, m_initRotation);
        m_rigidbody.angularVelocity = 0;
        m_physics.ResetBlood();
    }

    public void ChangeDirrection() {
        m_rotationSpeed *= -1;
        bool clockwise = Clockwise();
        m_anim.SetBool("clockwise", clockwise);        
        m_dirrectionArrowAnim.SetBool("clockwise", clockwise);
    }

    private bool Clockwise() {
        // A negative speed counts as clockwise.
        return m_rotationSpeed < 0;
    }

    public override void SetProgressorColorMoreAmmo() {
        m_progressor.SetBarColorMoreAmmo();
    }

    public override void SetProgressorColorGreen() {
        m_progressor.SetGreenBarColor();
    }

    public void PlayHitSound() {
        WeaponSound.PlaySaw(_audioSource, 0.8f);
    }

    public override void SetProgressorLayer(string _layerName) {
        base.SetProgressorLayer(_layerName);
        transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer() {
        base.ResetProgressorLayer();
        // While the saw is held by the mouse, its progressor keeps the layer it was given.
        if(m_isInMouse) {
            return;
        }
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }
}
