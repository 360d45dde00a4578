/*
 * On every trigger entry, reports this trigger's side of the block to Achievement103 as its
 * integer value.
 */
using UnityEngine;

public class Block_triger : MonoBehaviour {

    public enum TrigerType
    {
        NONE    = -1,
        LEFT    =  1,
        TOP     =  2,
        RIGHT   =  3,
        BOTTOM  =  4
    };
    /// <summary>
    /// If left as NONE, the value reported is -1.
    /// </summary>
    public TrigerType m_type = TrigerType.NONE;

    void OnTriggerEnter2D(Collider2D other)
    {
        Achievement103.Progress((int)m_type);
    }
}
