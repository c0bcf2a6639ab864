using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a hint as a match starts at a won count where something new begins.
/// </summary>
public class HintsManager : MonoBehaviour
{
    #region Fields
    [SerializeField] private ComplexLabel hintLabel = null;
    [SerializeField] private List<int> matchCounts = new();
    [SerializeField] private List<string> hints = new();
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    public void ShowHint()
    {
        // hints[i] belongs to matchCounts[i]; other counts show nothing.
        var i = matchCounts.IndexOf(GameManager.WonMatchCount);
        if (i < 0)
        {
            return;
        }

        hintLabel.SetText(hints[i]);
        hintLabel.SetVisible(true);
    }

    public void OnGameEnd()
    {
        hintLabel.SetVisible(false);
    }
    #endregion Functions
}
