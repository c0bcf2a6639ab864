/*
 * Shared placement logic for spawners. Spawn asks the subclass for objects through ChooseObjects,
 * then drops each one at a random point inside a circle on the X-Z plane, retrying until the spawn
 * point reports IsFree. The spawn point object is active only while Spawn runs. spawnedObjects is
 * reused across calls, so the list returned by GetSpawnedObjects changes on the next Spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SpawnerBase : MonoBehaviour
{
    #region Fields
    [SerializeField] private SpawnPoint spawnPoint = null;

    [SerializeField] private float size = 6f;
    [SerializeField] private Vector2 center = new Vector2(-.1f, -.05f);

    protected readonly List<Hideable> spawnedObjects = new List<Hideable>();
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    public List<Hideable> GetSpawnedObjects()
    {
        return spawnedObjects;
    }

    public virtual IEnumerator Spawn(int amount = 1)
    {
        spawnedObjects.Clear();
        spawnedObjects.AddRange(ChooseObjects(amount));

        spawnPoint.gameObject.SetActive(true);
        foreach (var spawnedObject in spawnedObjects)
        {
            do
            {
                spawnPoint.transform.position = GeneratePosition(spawnPoint.transform.position.y);
                // Waits one physics step after each move before reading IsFree. If the spot is not
                // free, the loop tries a new point.
                yield return new WaitForFixedUpdate();
            } while (!spawnPoint.IsFree);

            spawnedObject.transform.position = spawnPoint.transform.position;
            spawnedObject.EnableCollider(true);

            OnObjectSpawned(spawnedObject);
        }
        spawnPoint.gameObject.SetActive(false);
    }


    // ========================= Abstract functions =========================
    protected abstract List<Hideable> ChooseObjects(int amount = 1);


    // ========================= Protected functions =========================
    // ------ Spawn functions ------
    protected virtual void OnObjectSpawned(Hideable spawnedObject) { } // Do something for spawned objects
    protected List<Hideable> ChooseRandomObjects(int amount, List<Hideable> objects)
    {
        var chosenObjects = new List<Hideable>();

        if (amount == 1)
        {
            int randomIndex = Random.Range(0, objects.Count);
            chosenObjects.Add(objects[randomIndex]);

            return chosenObjects;
        }

        List<Hideable> tempObjects = new List<Hideable>();
        tempObjects.AddRange(objects);

        // Each pick is removed from a copy, so no object is chosen twice and amount must not
        // exceed the list size. The spawners shown clamp or check it before calling.
        while (chosenObjects.Count < amount)
        {
            int randomIndex = Random.Range(0, tempObjects.Count);
            chosenObjects.Add(tempObjects[randomIndex]);
            tempObjects.RemoveAt(randomIndex);
        }
        return chosenObjects;
    }


    // ========================= Private functions =========================
    private Vector3 GeneratePosition(float y)
    {
        // With size 6 and center (-0.1, -0.05), points land within 6 units of that center. The
        // caller's Y height is kept.
        Vector2 randomPosition = center + Random.insideUnitCircle * size;
        return new Vector3(randomPosition.x, y, randomPosition.y);
    }
    #endregion Functions    
}
