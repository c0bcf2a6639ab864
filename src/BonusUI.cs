using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the bonus bar: the icon of the active bonus and its count-down.
/// </summary>
public class BonusUI : MonoBehaviour
{
    #region Fields
    [SerializeField] private BonusesManager bonusesManager = null;
    [SerializeField] private Image icon = null;
    [SerializeField] private Image countdown = null;
    [SerializeField] private float duration = 10f;

    private BonusType type = BonusType.None;
    private float timeLeft;
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    public BonusType GetBonusType()
    {
        return type;
    }

    /// <summary>
    /// Run by BonusesManager: takes the slot, counts down, then ends the bonus and frees the slot.
    /// </summary>
    public IEnumerator Activate(BonusType newType, Sprite sprite)
    {
        type = newType;
        icon.sprite = sprite;
        SetVisible(true);
        ResetCountdown();

        while (timeLeft > 0)
        {
            // Hide frees the slot; the bonus then ends without OnBonusEnd.
            if (type == BonusType.None)
            {
                yield break;
            }

            timeLeft -= Time.deltaTime;
            countdown.fillAmount = timeLeft / duration;
            yield return null;
        }

        Hide();
        bonusesManager.OnBonusEnd(newType);
    }

    public void ResetCountdown()
    {
        timeLeft = duration;
        countdown.fillAmount = 1;
    }

    public void Hide()
    {
        type = BonusType.None;
        SetVisible(false);
    }


    // ========================= Private functions =========================
    private void SetVisible(bool value)
    {
        icon.enabled = value;
        countdown.enabled = value;
    }
    #endregion Functions
}
