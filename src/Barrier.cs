/*
 * An obstacle that the filly can knock over while the coolness bonus is active. It then switches
 * to a falling physics body and registers with the barriers manager. Once it has dropped below a
 * set height, it is disabled, set upright at ground level and unregistered. The manager can also
 * cut a fall short at game end through OnGameEnd.
 */
using System.Collections;
using UnityEngine;

public class Barrier : Hideable
{
    [SerializeField] private Rigidbody rb;
    [SerializeField] private BarriersManager barriersManager;

    private Coroutine falling;

    public void OnGameEnd()
    {
        if (IsHide) return;
        if (falling == null) return;
        StopCoroutine(falling);
        ResetBarrier();
    }

    private void OnCollisionEnter(Collision other)
    {
        // A fall starts only during coolness, on contact with an object whose name contains
        // "Filly"; isChanging or a fall already running blocks a restart.
        if (!BonusesManager.IsCoolness) return;
        if (!other.gameObject.name.Contains("Filly")) return;
        if (isChanging) return;
        if (falling != null) return;
        rb.isKinematic = false;
        rb.useGravity = true;
        barriersManager.Add(this);
        falling = StartCoroutine(Fall());
    }

    private IEnumerator Fall()
    {
        // The collider stays enabled for 0.3 seconds and is then disabled, so the body keeps
        // dropping until its y is below -2.
        yield return new WaitForSeconds(0.3f);
        hideableCollider.enabled = false;
        yield return new WaitUntil(() => rb.position.y < -2f);
        ResetBarrier();
    }

    private void ResetBarrier()
    {
        falling = null;
        Enable(false);
        rb.useGravity = false;
        rb.isKinematic = true;
        // Restores the kinematic, gravity-free state and puts the barrier upright at y = 0,
        // keeping its last x and z.
        transform.position = new Vector3(rb.position.x, 0, rb.position.z);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        barriersManager.Remove(this);
    }
}
