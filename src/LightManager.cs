/*
 * Switches the scene between a lit look and a dark look. Each switch sets the point light
 * intensity, the ambient intensity, the directional light object, and the material and tint of
 * each listed sprite, then plays a matching sound. isLightOn starts true, so LightOn does nothing
 * until LightOff has run. A repeated call in the same direction returns early without replaying
 * its sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightManager : MonoBehaviour
{
    #region Fields
    [SerializeField] private Light pointLight = null;
    [SerializeField] private GameObject directionalLight = null;

    [Header("Mums")]
    [SerializeField] private List<SpriteRenderer> mums = null;
    [SerializeField] private Material spatialMaterial = null;
    [SerializeField] private Material spriteMaterial = null;

    [Header("Audio")]
    [SerializeField] private AudioSource audioPlayer = null;
    [SerializeField] private AudioClip lightOnSound = null;
    [SerializeField] private AudioClip lightOffSound = null;

    private bool isLightOn = true;
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    // ------ Change state ------
    public void LightOn()
    {
        if (isLightOn)
        {
            return;
        }

        // Turn on
        pointLight.intensity = 18f;
        // Ambient intensity is a global RenderSettings value, so it changes lighting for the whole
        // scene.
        RenderSettings.ambientIntensity = 1f;
        directionalLight.SetActive(true);

        // Change material and sprite
        foreach (var mum in mums)
        {
            mum.material = spatialMaterial;
            mum.color = Color.white;
        }

        // Play sound
        Utils.PlayClip(audioPlayer, lightOnSound);

        isLightOn = true;
    }

    public void LightOff()
    {
        if (!isLightOn)
        {
            return;
        }

        // Turn off
        pointLight.intensity = 2f;
        RenderSettings.ambientIntensity = 0f;
        directionalLight.SetActive(false);

        // Change material and sprite
        foreach (var mum in mums)
        {
            // In the dark each listed sprite uses the sprite material and a black tint. LightOn
            // restores the spatial material and the white tint.
            mum.material = spriteMaterial;
            mum.color = Color.black;
        }

        // Play sound
        Utils.PlayClip(audioPlayer, lightOffSound);

        isLightOn = false;                
    }
    #endregion Functions
}
