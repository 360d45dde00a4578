using UnityEngine;

public class anim_progress : StateMachineBehaviour
{
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // State time follows the anim_progress parameter, capped just below 1.
        float _need = animator.GetFloat("anim_progress");
        if (_need >= 1.0f)
        {
            _need = 0.999f;
        }
        animator.ForceStateNormalizedTime(_need);
    }
}
