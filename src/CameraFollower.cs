/*
 * Each frame copies the camera's yaw onto this object while keeping its own pitch and roll, and
 * skips the write when all angles already match.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
    [SerializeField] private Transform cameraTransform;

    private void Update()
    {
        if (transform.eulerAngles == cameraTransform.eulerAngles) return;
        var angles = transform.eulerAngles;
        angles.y = cameraTransform.eulerAngles.y;
        transform.eulerAngles = angles;
    }
}
