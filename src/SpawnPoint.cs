/*
 * Counts colliders currently inside this trigger, rising on enter and falling on exit; free at
 * zero.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public bool IsFree => Counter == 0;

    public int Counter { get; private set; } = 0;

    private void OnTriggerEnter(Collider other)
    {
        Counter++;
    }

    private void OnTriggerExit(Collider other)
    {
        Counter--;
    }
}
