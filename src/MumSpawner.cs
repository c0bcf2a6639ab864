/*
 * Places the mare the player must find, plus optional decoys. Initialize has to run first: it sets
 * the default mare and keeps the others, leaving the default out of that list. For the first two
 * won matches Spawn skips random placement and puts the default mare at a fixed tutorial spot.
 * After that it uses the base spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MumSpawner : SpawnerBase
{
    #region Fields
    [Header("Tutorial Positions")]
    [SerializeField] private Transform pos0 = null;
    [SerializeField] private Transform pos1 = null;

    private readonly List<Hideable> otherMums = new List<Hideable>();
    private Hideable defaultMum = null;
    #endregion Fields

    #region Functions 
    public void Initialize(Mum newDefaultMum, List<Mum> newOtherMums)
    {
        defaultMum = newDefaultMum;

        foreach (Mum other in newOtherMums)
        {
            if (other != newDefaultMum)
            {
                otherMums.Add(other);
            }
        }
    }

    // ========================= Override functions =========================
    public override IEnumerator Spawn(int amount = 1)
    {
        // Tutorial spawn
        if (GameManager.WonMatchCount < 2)
        {
            spawnedObjects.Clear();
            spawnedObjects.Add(defaultMum);

            // Zero wins selects pos0 and one win selects pos1. OnObjectSpawned is not called on
            // this path.
            Vector3 spawnPos = GameManager.WonMatchCount == 0 ? pos0.position : pos1.position;
            defaultMum.transform.position = spawnPos;            
            defaultMum.EnableCollider(true);
        }
        // Classic spawn
        else
        {
            yield return StartCoroutine(base.Spawn(amount));
        }
    }

    protected override List<Hideable> ChooseObjects(int amount = 1)
    {
        List<Hideable> chosenObjects = new () { defaultMum };        
        if (amount > 1)
        {
            // The default mare always comes first. With five others, amount 3 adds two random
            // distinct decoys, while amount 7 adds all five for six in total.
            chosenObjects.AddRange(amount <= otherMums.Count ? ChooseRandomObjects(amount - 1, otherMums) : otherMums);
        }
        return chosenObjects;
    }
    #endregion Functions
}
