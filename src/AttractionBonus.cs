/*
 * Collecting this bonus during a match shows or refreshes the attraction UI slot and runs the game
 * manager's attraction coroutine. It also registers a one-shot game-end listener that stops that
 * coroutine and ends attraction on the target mum.
 */
using UnityEngine;
using UnityEngine.Events;

public class AttractionBonus : Bonus
{
    [SerializeField] private GameManager gameManager;

    private Coroutine coroutine;

    protected override void Activate()
    {
        if (Global.State != GameState.Match) return;
        bonusesManager.AddBonusUI(BonusType.Attraction);
        bonusesManager.AddBonusListener(OnGameEnd);
        coroutine = StartCoroutine(gameManager.Attraction());
    }

    private void OnGameEnd()
    {
        if (coroutine == null) return;
        StopCoroutine(coroutine);
        coroutine = null;
        gameManager.StopAttraction();
    }
}
