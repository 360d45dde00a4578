/*
 * In debug builds only, dragging this object pushes its Rigidbody2D toward the cursor with an
 * impulse.
 */
using UnityEngine;

public class MouseMove : MonoBehaviour {
    void OnMouseDrag()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        Vector2 __forcedir = new Vector2();
        // The offset is measured in world space, so a cursor 3 units away gives an impulse of 6.
        __forcedir.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - this.gameObject.transform.position.x;
        __forcedir.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y - this.gameObject.transform.position.y;
        this.gameObject.GetComponent<Rigidbody2D>().AddForce(__forcedir * 2f, ForceMode2D.Impulse);
    }
}
