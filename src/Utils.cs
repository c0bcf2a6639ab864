/*
 * Plays a clip on a source and builds coroutines that move or turn a transform toward a target.
 * Each slerp method is a plain method rather than an iterator, so it reads the start pose at the
 * moment it is called. It then hands Ease a step that writes the pose for a given progress. Ease
 * does nothing until it is run, writes one pose per frame and finishes on the target.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Utils
{
    public static void PlayClip(AudioSource audioSource, AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    public static IEnumerator LocalPosSlerp(Transform target, Vector3 position, float speed)
    {
        var start = target.localPosition;
        return Ease(speed, progress => target.localPosition = Vector3.Slerp(start, position, progress));
    }

    public static IEnumerator LocalRotSlerp(Transform target, Vector3 rotation, float speed)
    {
        var start = target.localRotation;
        var end = Quaternion.Euler(rotation);
        return Ease(speed, progress => target.localRotation = Quaternion.Slerp(start, end, progress));
    }

    public static IEnumerator RotSlerp(Transform target, Vector3 rotation, float speed)
    {
        var start = target.rotation;
        var end = Quaternion.Euler(rotation);
        return Ease(speed, progress => target.rotation = Quaternion.Slerp(start, end, progress));
    }

    /// <summary>
    /// Covers a speed fraction of the way per second, so speed 2 takes 0.5 s, and ends exactly on
    /// the target.
    /// </summary>
    private static IEnumerator Ease(float speed, Action<float> step)
    {
        // Progress grows by speed times frame time each frame, so with a speed of 0 or below it
        // never reaches 1.
        for (var progress = 0f; progress < 1; progress += speed * Time.deltaTime)
        {
            step(progress);
            yield return null;
        }
        step(1);
    }
}
