/*
 * Moves the camera between the player's camera anchor and menu positions by reparenting it and
 * slerping its local position and rotation. During a match or generation, rotate input turns the
 * player by 90 degrees. The posDone and rotDone flags act as locks shared by all these coroutines:
 * each movement waits for its flag, clears it while running and sets it when done. Update ignores
 * input until both flags are set.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField] private float speed = 2f;

    private Player player => Global.GetPlayer();

    public bool CameraOnPlayer { get; private set; }

    private bool posDone = true;
    private bool rotDone = true;

    private void Update()
    {
        // A new turn is blocked while any move or rotation runs, so held rotate input gives one
        // 90-degree turn at a time.
        if (!rotDone || !posDone) return;
        if (!CameraOnPlayer) return;

        if (Global.State is GameState.Match or GameState.Generating)
        {
            if (Control.Rotate != 0)
            {
                // Only the sign of the axis counts: any positive value turns +90 degrees about Y,
                // any negative value -90.
                var x = Control.Rotate > 0 ? 1 : -1;
                var rot = player.transform.eulerAngles + Vector3.up * (90 * x);
                StartCoroutine(RotatePlayer(rot));
            }
        }
    }

    public IEnumerator GoToPlayer()
    {
        yield return ChangeParent(player.cameraPos);
        StartCoroutine(LocalMove(Vector3.zero));
        StartCoroutine(LocalRotate(Vector3.zero));
        yield return new WaitUntil(() => posDone && rotDone);
        CameraOnPlayer = true;
    }

    public IEnumerator GoToMenu(Transform menuTransform, Vector3 menuLocalPos,
        Vector3 menuLocalRot)
    {
        CameraOnPlayer = false;
        yield return ChangeParent(menuTransform);
        StartCoroutine(LocalMove(menuLocalPos));
        StartCoroutine(LocalRotate(menuLocalRot));
        yield return new WaitUntil(() => posDone && rotDone);
    }

    public IEnumerator ChangeParent(Transform parent)
    {
        // Reparenting waits for running moves to finish; comparing against the anchor records
        // whether the camera now follows the player.
        if (!posDone || !rotDone) yield return new WaitUntil(() => posDone && rotDone);
        CameraOnPlayer = parent == player.cameraPos;
        transform.parent = parent;
    }

    private IEnumerator LocalMove(Vector3 targetPos)
    {
        if (!posDone) yield return new WaitUntil(() => posDone);
        posDone = false;
        yield return StartCoroutine(Utils.LocalPosSlerp(transform, targetPos, speed));
        posDone = true;
    }

    private IEnumerator LocalRotate(Vector3 rot)
    {
        if (!rotDone) yield return new WaitUntil(() => rotDone);
        rotDone = false;
        yield return StartCoroutine(Utils.LocalRotSlerp(transform, rot, speed));
        rotDone = true;
    }

    private IEnumerator RotatePlayer(Vector3 rot)
    {
        // Shares rotDone with LocalRotate, so a player turn and a camera rotation never run at the
        // same time.
        if (!rotDone) yield return new WaitUntil(() => rotDone);
        rotDone = false;
        yield return StartCoroutine(Utils.RotSlerp(player.transform, rot, speed));
        rotDone = true;
    }
}
