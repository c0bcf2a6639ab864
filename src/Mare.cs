/*
 * Base for animated mare characters that can be hidden. A small state machine plays the Animator
 * state named after each State value unless another name is given, and it skips a state that is
 * already current. LookAt flips the first sprite to face a target.
 */
using UnityEngine;

public class Mare : Hideable
{
    [SerializeField] protected Animator animator;

    protected State state;

    protected virtual void Start()
    {
        SetState(State.Idle);
    }

    public virtual void Idle()
    {
        spriteRenderers[0].flipX = false;
        SetState(State.Idle);
    }

    public virtual void Win(Transform lookTarget = null)
    {
        SetState(State.Win);
    }

    public void Victory()
    {
        animator.Play("Victory");
    }

    public virtual void Lose(Transform lookTarget = null)
    {
        LookAt(lookTarget);
        SetState(State.Lose);
    }

    protected void SetState(State newState, string anim = "")
    {
        // Re-entering the current state does nothing, so its animation does not restart; Victory
        // plays directly and leaves the state unchanged.
        if (state == newState) return;
        animator.Play(string.IsNullOrEmpty(anim) ? newState.ToString() : anim);
        state = newState;
    }

    protected bool LookAt(Transform target)
    {
        if (!target) return false;
        // The sprite flips when the target lies to the left in local space; for example, a target
        // at local x -0.5 flips it, and one at 0.5 does not.
        var flip = transform.InverseTransformPoint(target.position).x < 0;
        spriteRenderers[0].flipX = flip;
        return flip;
    }

    protected enum State
    {
        Idle,
        Walk,
        Lose,
        Win
    }
}
