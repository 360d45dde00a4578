/*
 * Plays a blink on its Animator whenever Blink is called.
 */
using UnityEngine;

public class DamageGradient : MonoBehaviour 
{

    private Animator m_anim;

    void Start()
    {
        m_anim = GetComponent<Animator>();
    }

	public void Blink()
    {
        m_anim.SetTrigger("blink");
    }
}
