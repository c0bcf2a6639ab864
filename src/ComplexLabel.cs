using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label drawn by several texts, such as the text and its shadow, that always change together.
/// </summary>
public class ComplexLabel : MonoBehaviour
{
    [SerializeField] private Text[] texts = new Text[0];

    public void SetText(string value)
    {
        foreach (var text in texts)
        {
            text.text = value;
        }
    }

    public void SetVisible(bool value)
    {
        foreach (var text in texts)
        {
            text.enabled = value;
        }
    }
}
