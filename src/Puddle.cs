/*
 * A floor hazard that knocks the player down when the filly enters it at speed 3 or more during a
 * match without coolness, then revives the player three seconds later. Show and Hide toggle it in
 * a single step.
 */
using System.Collections;
using UnityEngine;

public class Puddle : Hideable
{
    private bool busy;

    private Player player => Global.GetPlayer();

    public override IEnumerator Show()
    {
        Enable(true);
        IsHide = false;
        yield break;
    }

    public override IEnumerator Hide()
    {
        Enable(false);
        IsHide = true;
        yield break;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Global.State != GameState.Match) return;
        if (BonusesManager.IsCoolness) return;
        // busy limits one pass through the puddle to a single fall; it clears when the filly
        // leaves the trigger.
        if (busy) return;
        if (player.Velocity < 3f) return;

        if (other.gameObject.name.Contains("Filly"))
        {
            busy = true;
            player.Lose(transform);
            StartCoroutine(Resurrect());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name.Contains("Filly")) busy = false;
    }

    private IEnumerator Resurrect()
    {
        yield return new WaitForSeconds(3f);
        player.Resurrect();
    }
}
