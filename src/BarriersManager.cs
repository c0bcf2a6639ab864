/*
 * Tracks barriers that are currently falling, so that at game end each one can stop its fall and
 * reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BarriersManager : MonoBehaviour
{
    private readonly List<Barrier> barriers = new();

    public void Add(Barrier barrier)
    {
        barriers.Add(barrier);
    }

    public void Remove(Barrier barrier)
    {
        barriers.Remove(barrier);
    }

    public void OnGameEnd()
    {
        // Iterates a copy because each barrier's reset removes it from this list through Remove.
        foreach (var barrier in barriers.ToList()) barrier.OnGameEnd();
    }
}
