/*
 * Acts as the hit area of a MiniLaser. A trigger records the player ragdoll part that enters while
 * the laser is shooting, and Update then applies one forced attack to that part and switches the
 * laser back to aiming. SetLaser must supply the laser before any trigger fires, since
 * OnTriggerEnter2D reads its state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinilaserRay : MonoBehaviour {
    private MiniLaser m_minilaser;
    private bool m_needAttack;    
    private GameObject m_lastPart;
    
    private Renderer m_renderer;

    // Use this for initialization

    void Start () {
        m_renderer = GetComponent<Renderer>();

        m_renderer.sortingOrder = 3;
        m_renderer.sortingLayerName = "FX";
   
    }

    // Update is called once per frame
    void Update () {
        // A part that died after it was recorded is dropped without an attack.
        if (m_minilaser && m_lastPart) {
            if(m_lastPart.GetComponent<RagdollPart>().isDead) {
                m_lastPart = null;
                return;
            }

            if(m_needAttack && m_minilaser.GetState() == BaseWeapon.S_SHOT) {
                m_minilaser.ForceAttack(m_lastPart.GetComponent<RagdollPart>(), 0);
                // Switching to S_AIM right after the hit stops one shot from damaging the part
                // again on later frames.
                m_minilaser.ChangeState(BaseWeapon.S_AIM);
                Achievement101.Progress(gameObject);
            }
        }
    }


    private void OnTriggerEnter2D(Collider2D _collision) {
        if(_collision.gameObject.tag == "Player" && m_minilaser.GetState() == BaseWeapon.S_SHOT){
            m_needAttack = true;
            m_lastPart = _collision.gameObject;
        }
    }

    private void OnTriggerExit2D(Collider2D _collision) {
        if (_collision.gameObject.tag == "Player"){
            // m_lastPart is kept here; only the attack request is cleared.
            m_needAttack = false;
        }

    }

    public void SetLaser(MiniLaser laser){
        m_minilaser = laser;
    }

    public bool needAttack { get { return m_needAttack; } }

    public float GetDamage()
    {

        return m_minilaser.GetDamage();
    }
}
