/*
 * A mare that raises collisionEvent with itself when an object named Filly touches it during a
 * match. It adds a sound to the win and lose states from its base, and shows a red message on
 * lose. The win text comes separately through ShowInfo. The busy flag lets each contact fire once:
 * it is set on entry and cleared when the filly leaves or Idle runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class Mum : Mare
{
    #region Fields
    private const string WIN_INFO = "MARE FOUND";
    private const string LOSE_INFO = "WRONG MARE";

    [Space(20)]
    public UnityEvent<Mum> collisionEvent = null;

    [Header("Audio")]
    [SerializeField] private AudioSource audioPlayer = null;
    [SerializeField] private AudioClip winSound = null;
    [SerializeField] private AudioClip loseSound = null;

    [Header("UI")]
    [SerializeField] private Info info = null;

    private bool busy = false;
    #endregion Fields

    #region Functions
    // ========================= Override functions ========================= 
    // ------ Change state ------
    public override void Idle()
    {
        base.Idle();
        busy = false;
    }

    public override void Win(Transform lookTarget = null)
    {
        base.Win(lookTarget);
        LookAt(lookTarget);

        Utils.PlayClip(audioPlayer, winSound);
    }

    public override void Lose(Transform lookTarget = null)
    {
        base.Lose(lookTarget);

        Utils.PlayClip(audioPlayer, loseSound);
        info.Show(LOSE_INFO, Color.red);
    }


    // ========================= Public functions ========================= 
    public void StartAttraction()
    {
        // Plays the win animation without changing state, so StopAttraction can return to idle
        // unless a real win has happened.
        animator.Play("Win");
    }

    public void StopAttraction()
    {
        if (state == State.Win)
        {
            return;
        }

        animator.Play("Idle");
    }

    public void ShowInfo(string time)
    {
        // A time of "4.5" shows MARE FOUND, a line break, then +4.5s in white.
        info.Show($"{WIN_INFO}\n +{time}s", Color.white);
    }


    // ========================= Private functions ========================= 
    private void OnTriggerEnter(Collider other)
    {
        // Check conditions
        if (Global.State != GameState.Match)
        {
            return;
        }

        // Contact is ignored unless the mare is idle, not mid hide or show, and not already
        // handled. A mare that has won or lost never raises the event.
        if (state != State.Idle)
        {
            return;
        }

        if (isChanging)
        {
            return;
        }

        if (busy)
        {
            return;
        }

        // Check is Filly
        if (!other.gameObject.name.Contains("Filly"))
        {
            return;
        }

        // Mark that it is busy to prevent repeated triggering
        busy = true;

        // Call collision event
        collisionEvent.Invoke(this);
    }

    /// <summary>
    /// Clearing busy on exit lets the next entry raise the event again.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        // Check is Filly
        if (!other.gameObject.name.Contains("Filly"))
        {
            return;
        }

        // Mark that it is not busy
        busy = false;
    }
    #endregion Functions
}
