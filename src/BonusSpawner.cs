/*
 * Keeps a growing pool of unlocked bonuses and lets the base spawner draw from it. UnlockBonus
 * maps a bonus type to its serialized object and adds it once. ResetAvailableBonuses empties the
 * pool, so every unlock has to happen again afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusSpawner : SpawnerBase
{
    #region Fields
    [Header("Bonuses")]
    [SerializeField] private Hideable appleBonus = null;
    [SerializeField] private Hideable attractionBonus = null;
    [SerializeField] private Hideable coolnessBonus = null;
    [SerializeField] private Hideable randomBonus = null;

    public List<Hideable> AvailableBonuses { get; private set; } = new List<Hideable>();
    #endregion Fields

    #region Functions
    // ------ Events response ------
    public void UnlockBonus(BonusType type)
    {
        switch (type)
        {
            case BonusType.Apple:
                AddBonus(appleBonus);
                break;
            case BonusType.Attraction:
                AddBonus(attractionBonus);
                break;
            case BonusType.Coolness:
                AddBonus(coolnessBonus);
                break;
            default:
                print($"{type} is incorrect bonus type for unlock!");
                break;
        }

        // The random bonus joins once a second distinct bonus is unlocked. Apple then Attraction
        // gives apple, attraction, random, while a repeated Apple keeps the count at 1. An unknown
        // type still reaches this check.
        if (AvailableBonuses.Count == 2)
        {
            AddBonus(randomBonus);
        }
    }

    public void ResetAvailableBonuses()
    {
        AvailableBonuses.Clear();
    }


    // ------ Change state ------
    protected override List<Hideable> ChooseObjects(int amount = 1)
    {
        // The amount is clamped to between 1 and the pool size, so a request for 5 with 3 unlocked
        // draws the 3 bonuses, each once.
        amount = Mathf.Clamp(amount, 1, AvailableBonuses.Count);
        return ChooseRandomObjects(amount, AvailableBonuses);
    }


    // ------ Update properties ------
    private void AddBonus(Hideable bonus)
    {
        if (AvailableBonuses.Contains(bonus))
        {
            return;
        }
        AvailableBonuses.Add(bonus);
    }
    #endregion Functions
}
