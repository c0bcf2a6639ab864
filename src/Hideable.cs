/*
 * Base for scene objects that appear and disappear by squashing their local Y scale over several
 * frames while toggling their sprites and collider. Hide and Show are coroutines the caller runs
 * with StartCoroutine. Subclasses can wrap them and can override ScalableProperties, which is
 * called at every scale step. IsHide starts true and changes only when an animation finishes,
 * while isChanging reports one in progress.
 */
using UnityEngine;
using System.Collections;

public abstract class Hideable : MonoBehaviour
{
    #region Fields
    protected bool isChanging => isHiding || isShowing;
    public bool IsHide { get; protected set; } = true;

    private const float TRANSFORM_SPEED = 3f;
    private const float HIDE_SCALE = 0.1f;

    [SerializeField] protected SpriteRenderer[] spriteRenderers = new SpriteRenderer[0];
    [SerializeField] protected Collider hideableCollider = null;

    private bool isHiding = false;
    private bool isShowing = false;
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    // ------ Change state ------
    public void Enable(bool value)
    {
        foreach (var spriteRenderer in spriteRenderers)
        {
            spriteRenderer.enabled = value;
        }
        EnableCollider(value);
    }

    public void EnableCollider(bool value)
    {
        if (hideableCollider)
        {
            hideableCollider.enabled = value;
        }
    }

    public virtual IEnumerator Hide()
    {
        // Check is chainging, if so, prevent more hiding
        if (isHiding)
        {
            yield break;
        }

        isHiding = true;
        while (transform.localScale.y > HIDE_SCALE)
        {
            float ySize = transform.localScale.y;
            // At 3 units per second the scale drops from 1 to the 0.1 floor in 0.9 / 3 = 0.3
            // seconds. The clamp keeps the last step from going below 0.1, so the loop ends.
            ySize = Mathf.Clamp(ySize - TRANSFORM_SPEED * Time.deltaTime, HIDE_SCALE, 1);
            transform.localScale = new Vector3(1, ySize, 1);
            ScalableProperties();
            yield return null;
        }
        Enable(false);

        // Scale returns to 1 once renderers and collider are off. X and Z are forced to 1
        // throughout both animations.
        transform.localScale = new Vector3(1, 1, 1);
        isHiding = false;

        IsHide = true;
    }

    public virtual IEnumerator Show()
    {
        // Check is chainging, if so, prevent more showing
        if (isShowing)
        {
            yield break;
        }

        isShowing = true;

        // The object starts squashed before its renderers are enabled, so it never appears at full
        // height for a frame.
        transform.localScale = new Vector3(1, HIDE_SCALE, 1);
        Enable(true);

        while (transform.localScale.y < 1)
        {
            float ySize = transform.localScale.y;
            ySize = Mathf.Clamp(ySize + TRANSFORM_SPEED * Time.deltaTime, HIDE_SCALE, 1);
            transform.localScale = new Vector3(1, ySize, 1);
            ScalableProperties();
            yield return null;
        }

        isShowing = false;

        IsHide = false;
    }


    // ========================= Protected functions =========================
    // ------ Update properties ------
    protected virtual void ScalableProperties() { }
    #endregion Functions
}
