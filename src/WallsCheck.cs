/*
 * Pulls the camera mount in toward the filly when a wall lies between them. Each physics step,
 * while the camera is on the player, it raycasts from the filly toward the far position and
 * measures the free distance. It then blends position and angle between the close and far settings
 * by that distance, and passes the same distance to the filly's transparency component.
 */
using UnityEngine;

public class WallsCheck : MonoBehaviour
{
    [SerializeField] private Transform filly;
    [SerializeField] private CameraController cameraController;
    [SerializeField] private LayerMask layer;

    [Header("Far")]
    [SerializeField] private Vector3 farPos = new(0, 1.97f, -4f);
    [SerializeField] private Vector3 farRot = new(15, 0, 0);

    [Header("Close")]
    [SerializeField] private Vector3 closePos = new(0, 0.55f, -0.8f);
    [SerializeField] private Vector3 closeRot = new(0, 0, 0);

    private float maxDistance;
    private TransparentSprite transparentSprite;

    private void Start()
    {
        transparentSprite = filly.gameObject.GetComponent<TransparentSprite>();
        // The far offset's length is both the ray length and the distance at which the mount sits
        // fully at the far setting.
        maxDistance = Vector3.Distance(farPos, Vector3.zero);
    }

    private void FixedUpdate()
    {
        if (!cameraController.CameraOnPlayer) return;
        var distance = maxDistance;
        // Points from the filly to the far offset as placed in the filly's own space, so the ray
        // follows the filly's rotation.
        var dir = filly.TransformPoint(farPos) - filly.position;
        if (Physics.Raycast(filly.position, dir, out var hit, maxDistance, layer))
            distance = Vector3.Distance(filly.position, hit.point);
        transparentSprite.SetAlpha(distance);
        // Example: the default far offset has a length of about 4.46, so a hit 2.2 units away
        // gives about 0.49 and puts the mount roughly halfway between close and far.
        transform.localPosition = Vector3.Lerp(closePos, farPos, distance / maxDistance);
        transform.localEulerAngles = Vector3.Lerp(closeRot, farRot, distance / maxDistance);
    }
}
