/*
 * Collecting this bonus during a match shows or refreshes the coolness UI slot, which sets the
 * coolness flag.
 */
using UnityEngine;

public class CoolnessBonus : Bonus
{
    protected override void Activate()
    {
        if (Global.State != GameState.Match) return;
        bonusesManager.AddBonusUI(BonusType.Coolness);
    }
}
