/*
 * Fades the bloom intensity of a URP volume profile between 1.5 and 6 at 3 units per second.
 * SetBloom cancels any fade in progress and starts one toward the requested end, so a call can
 * reverse a fade midway. Each fade clears its coroutine handle once it finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class BloomController : MonoBehaviour
{
    private const float LIGHTS_SPEED = 3f;
    private const float LIGHTS_MAX = 6f;
    private const float LIGHTS_MIN = 1.5f;

    [SerializeField] private Volume graphicVolume;

    private Bloom bloom;
    private Coroutine bloomCoroutine;

    private void Start()
    {
        // Edits the shared profile asset, so every volume using that profile sees the change;
        // intensity starts at the minimum.
        graphicVolume.sharedProfile.TryGet(out bloom);
        bloom.intensity.value = LIGHTS_MIN;
    }

    public void SetBloom(bool value)
    {
        if (bloomCoroutine != null) StopCoroutine(bloomCoroutine);
        bloomCoroutine = StartCoroutine(value ? BloomOn() : BloomOff());
    }

    private IEnumerator BloomOn()
    {
        while (bloom.intensity.value < LIGHTS_MAX)
        {
            // Example: at 60 fps each frame adds about 0.05, so a full rise from 1.5 to 6 takes
            // 1.5 seconds. The value is snapped to the maximum afterwards because the last step
            // can overshoot it.
            bloom.intensity.value += LIGHTS_SPEED * Time.deltaTime;
            yield return null;
        }

        bloom.intensity.value = LIGHTS_MAX;
        bloomCoroutine = null;
    }

    private IEnumerator BloomOff()
    {
        while (bloom.intensity.value > LIGHTS_MIN)
        {
            bloom.intensity.value -= LIGHTS_SPEED * Time.deltaTime;
            yield return null;
        }

        bloom.intensity.value = LIGHTS_MIN;
        bloomCoroutine = null;
    }
}
