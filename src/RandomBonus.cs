/*
 * A bonus that spins in place and then turns into a randomly chosen available bonus at the same
 * spot. It puts that bonus in its place among the scene objects and runs its activation. A
 * game-end listener stops the spin if the game ends while it is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class RandomBonus : Bonus
{
    [SerializeField] private BonusSpawner bonusSpawner;
    [SerializeField] private GameManager gameManager;

    protected override void Activate()
    {
        if (Global.State != GameState.Match) return;
        // Disables this pickup before the chosen bonus is enabled at its position.
        Enable(false);
        var newBonus = bonusSpawner.AvailableBonuses[Random.Range(0,
            bonusSpawner.AvailableBonuses.Count)] as Bonus;
        if (!newBonus)
        {
            print($"{newBonus} is not bonus");
            return;
        }

        gameManager.SwapSceneObject(this, newBonus);
        newBonus.transform.position = transform.position;
        newBonus.Enable(true);
        StartCoroutine(newBonus.ActivateCoroutine());
    }

    public override IEnumerator ActivateCoroutine()
    {
        bonusesManager.AddBonusListener(OnGameEnd);
        var angle = 0f;
        while (angle < 720f)
        {
            // The loop runs until the running total, growing at 1200 degrees per second, reaches
            // 720, which takes about 0.6 seconds; each frame rotates by that running total.
            angle += 1200f * Time.deltaTime;
            transform.Rotate(Vector3.up, angle);
            yield return null;
        }

        // The handle and the listener are cleared before Activate, so a later game end or Hide has
        // nothing left to stop.
        activateCoroutine = null;
        bonusesManager.RemoveBonusListener(OnGameEnd);
        Activate();
    }

    private void OnGameEnd()
    {
        if (activateCoroutine == null) return;
        StopCoroutine(activateCoroutine);
        activateCoroutine = null;
    }
}
