/*
 * Relays the bug's physics contacts to its Monstro. Touching walls or springs makes the bug jump,
 * and it turns around near the outer edges. Acid on walls switches its poison animation on and
 * off, and a trigger on the object named bug bites live player parts.
 */
using UnityEngine;

public class MonstroSensor : MonoBehaviour {

	
    private void OnCollisionEnter2D(Collision2D _collision) {
        if(_collision.gameObject == null) {
            return;
        }
        // A wall tag, or a parent GridElement of any of the three spring types, counts as a bounce
        // surface.
        if (_collision.gameObject.tag == "walls" || 
            (_collision.gameObject.transform.parent  != null && 
             _collision.gameObject.transform.parent.gameObject.GetComponent<GridElement>() != null &&
             (_collision.gameObject.transform.parent.gameObject.GetComponent<GridElement>().GetWeaponType() == PlacementGrid.SPRING ||
              _collision.gameObject.transform.parent.gameObject.GetComponent<GridElement>().GetWeaponType() == PlacementGrid.SPRING_L ||
              _collision.gameObject.transform.parent.gameObject.GetComponent<GridElement>().GetWeaponType() == PlacementGrid.SPRING_R )))
        {

            GameObject parentObject = _collision.gameObject.transform.parent != null ? _collision.gameObject.transform.parent.gameObject : null;
            // Contacts with children of teleportWalls cause no bounce.
            if (parentObject != null && (parentObject.name == "teleportWalls"))
            {
                return;
            }

            // The collision handlers expect the Monstro directly on the parent; the trigger
            // handler looks two levels up.
            Monstro monstro = transform.parent.gameObject.GetComponent<Monstro>();
            // A frozen bug ignores bounces.
            if(!monstro.GetInFreez()) {
                // The direction flips only when the touched collider's center lies beyond x 9 or
                // -9; other contacts just make the bug jump.
                if (_collision.collider.bounds.center.x > 9 || _collision.collider.bounds.center.x < -9) {
                    monstro.ChangeDirection();
                }
                monstro.Jump();
                monstro.ExitPoisonFun();
            }
        }
        if(_collision.gameObject.tag == "bullet") {
            var poison = _collision.gameObject.GetComponent<AcidOnWall>();
            if (poison) {
                transform.parent.gameObject.GetComponent<Monstro>().EnterPoisonFun();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D _collision) {
        // Only the sensor on the object named bug can bite.
        if(gameObject.name != "bug") {
            return;
        }

        Monstro monstro = transform.parent.parent.gameObject.GetComponent<Monstro>();

        if (_collision.gameObject.tag == "Player" && !_collision.gameObject.GetComponent<RagdollPart>().isDead && !monstro.IsFrozen()) {
           monstro.Bite(_collision.gameObject.GetComponent<RagdollPart>());
        }
    }

    private void OnCollisionExit2D(Collision2D _collision) {
        if (_collision.gameObject.tag == "bullet") {          
            var poison = _collision.gameObject.GetComponent<AcidOnWall>();
            if (poison) {
                transform.parent.gameObject.GetComponent<Monstro>().ExitPoisonFun();
                print("ExitPoisonFun");
            }
        }
    }
}
