using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message over a mare or a bonus, shown for a set time.
/// </summary>
public class Info : MonoBehaviour
{
    #region Fields
    [SerializeField] private Text text = null;
    [SerializeField] private float showTime = 1.5f;

    /// <summary>
    /// The coroutine showing the current message, null when none shows.
    /// </summary>
    public Coroutine Showing { get; private set; }
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    public void Show(string message, Color color)
    {
        // A new message replaces the one still showing.
        if (Showing != null)
        {
            StopCoroutine(Showing);
        }
        Showing = StartCoroutine(ShowMessage(message, color));
    }


    // ========================= Private functions =========================
    private IEnumerator ShowMessage(string message, Color color)
    {
        text.text = message;
        text.color = color;
        text.enabled = true;

        yield return new WaitForSeconds(showTime);

        text.enabled = false;
        Showing = null;
    }
    #endregion Functions
}
