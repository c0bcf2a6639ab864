using System.Collections;
using UnityEngine;

public static class Utils
{
    public static void PlayClip(AudioSource audioSource, AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// The slerps below cover a speed fraction of the way per second, so speed 2 takes 0.5 s, and
    /// end exactly on the target.
    /// </summary>
    public static IEnumerator LocalPosSlerp(Transform target, Vector3 position, float speed)
    {
        var start = target.localPosition;
        for (var progress = 0f; progress < 1; progress += speed * Time.deltaTime)
        {
            target.localPosition = Vector3.Slerp(start, position, progress);
            yield return null;
        }
        target.localPosition = position;
    }

    public static IEnumerator LocalRotSlerp(Transform target, Vector3 rotation, float speed)
    {
        var start = target.localRotation;
        var end = Quaternion.Euler(rotation);
        for (var progress = 0f; progress < 1; progress += speed * Time.deltaTime)
        {
            target.localRotation = Quaternion.Slerp(start, end, progress);
            yield return null;
        }
        target.localRotation = end;
    }

    public static IEnumerator RotSlerp(Transform target, Vector3 rotation, float speed)
    {
        var start = target.rotation;
        var end = Quaternion.Euler(rotation);
        for (var progress = 0f; progress < 1; progress += speed * Time.deltaTime)
        {
            target.rotation = Quaternion.Slerp(start, end, progress);
            yield return null;
        }
        target.rotation = end;
    }
}
