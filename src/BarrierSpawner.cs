/*
 * Picks barriers at random from a serialized list for the base spawner to place, then turns each
 * placed barrier to a random yaw. The requested amount is clamped to the list size first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarrierSpawner : SpawnerBase
{
    #region Fields
    [SerializeField] private float randomAngle = 180f;
    [SerializeField] private List<Hideable> barriers = null;
    #endregion Fields

    #region Functions
    // ========================= Override functions =========================
    protected override List<Hideable> ChooseObjects(int amount = 1)
    {
        amount = Mathf.Clamp(amount, 1, barriers.Count);

        return ChooseRandomObjects(amount, barriers);
    }

    protected override void OnObjectSpawned(Hideable chosenBarrier)
    {
        // With randomAngle at 180 the yaw falls anywhere from -180 to 180 degrees, while the X and
        // Z rotation are kept.
        float randomYAngle = Random.Range(-randomAngle, randomAngle);
        chosenBarrier.transform.eulerAngles = new Vector3(chosenBarrier.transform.eulerAngles.x, randomYAngle, chosenBarrier.transform.eulerAngles.z);
    }
    #endregion Functions    
}
