/*
 * A yield instruction that holds a coroutine until the animator's current state on one layer has
 * played through once.
 */
using UnityEngine;

/// <summary>
/// 再生中のステートが最後まで進むまで待つ (コントローラーが無ければすぐ終わる)
/// </summary>
public class WaitForAnimation : CustomYieldInstruction
{
    private readonly Animator animator;
    private readonly int layer;

    public WaitForAnimation(Animator animator, int layer = 0)
    {
        this.animator = animator;
        this.layer = layer;
    }

    public override bool keepWaiting
    {
        get
        {
            // Normalized time keeps counting across loops, so a looping state ends the wait after
            // its first cycle.
            return animator != null && animator.isActiveAndEnabled && animator.runtimeAnimatorController != null
                && animator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1f;
        }
    }
}
