/*
 * Enables the Animator before firing the configured trigger, so a disabled Animator still plays
 * it.
 */
using Fusion;
using UnityEngine;

public class TriggerAnimation : NetworkBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string triggerName;

    public void SetTrigger()
    {
        animator.enabled = true;
        animator.SetTrigger(triggerName);
    }
}
