/*
 * Swaps a sprite between an opaque and a transparent material and writes a clamped alpha into the
 * chosen material's color.
 */
using UnityEngine;

public class TransparentSprite : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    [SerializeField] private Material opaqueMaterial;
    [SerializeField] private Material transparentMaterial;

    public void SetAlpha(float value)
    {
        if (value > 1 && spriteRenderer.sharedMaterial == opaqueMaterial)
            return;

        var material = value < 1 ? transparentMaterial : opaqueMaterial;
        var color = material.color;
        // Alpha never drops below 0.5, so a value of 0.2 gives 0.5.
        color.a = Mathf.Clamp(value, 0.5f, 1);
        material.color = color;

        spriteRenderer.material = material;
    }
}
