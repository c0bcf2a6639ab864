/*
 * Base for collectable bonuses: when the filly enters the trigger during a match,
 * ActivateCoroutine disables the collider, shows a message and plays a random bonus sound. It then
 * runs the subclass's Activate, waits for the message to finish plus one second, and hides the
 * pickup. The overridden Hide stops any pending activation before running the base hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public abstract class Bonus : Hideable
{
    [SerializeField] [Space(15)] private string message = "BONUS";
    [SerializeField] private Info info;
    [SerializeField] private AudioSource audioPlayer;
    [SerializeField] [Space(15)] protected BonusesManager bonusesManager;

    protected Coroutine activateCoroutine;

    public override IEnumerator Hide()
    {
        if (activateCoroutine != null)
        {
            StopCoroutine(activateCoroutine);
            activateCoroutine = null;
        }

        yield return StartCoroutine(base.Hide());
    }

    public virtual IEnumerator ActivateCoroutine()
    {
        // With the collider off, a second trigger cannot start another activation while this one
        // runs.
        hideableCollider.enabled = false;
        info.Show(message, Color.white);
        Utils.PlayClip(audioPlayer, bonusesManager.ChooseSound());
        Activate();
        yield return new WaitUntil(() => info.Showing == null);
        yield return new WaitForSeconds(1f);
        // The handle is cleared before hiding; otherwise the overridden Hide would stop this
        // coroutine, which is the one still stored.
        activateCoroutine = null;
        StartCoroutine(Hide());
    }
    protected abstract void Activate();

    private void OnTriggerEnter(Collider other)
    {
        if (Global.State != GameState.Match) return;
        if (other.gameObject.name.Contains("Filly"))
            activateCoroutine = StartCoroutine(ActivateCoroutine());
    }
}
