using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Counts the match time down while shown and not paused; at 0 the game is lost through
/// timeOutEvent.
/// </summary>
public class Timer : MonoBehaviour
{
    #region Fields
    [SerializeField] private ComplexLabel label = null;
    [SerializeField] private float startTime = 30f;
    [SerializeField] private float winTime = 5f;
    [SerializeField] private float bonusTime = 10f;

    public UnityEvent timeOutEvent;

    private float time;
    private bool isVisible;
    private bool isPaused;
    #endregion Fields

    #region Functions
    // ========================= Unity functions =========================
    private void Update()
    {
        // A hidden, paused or run-out timer does not count.
        if (!isVisible || isPaused || time <= 0)
        {
            return;
        }

        time = Mathf.Clamp(time - Time.deltaTime, 0, time);
        UpdateLabel();

        if (time <= 0)
        {
            timeOutEvent.Invoke();
        }
    }


    // ========================= Public functions =========================
    public void ResetTimer()
    {
        time = startTime;
        UpdateLabel();
        SetVisible(false);
    }

    public void SetVisible(bool value)
    {
        isVisible = value;
        label.SetVisible(value);
    }

    public void SetPauseTicking(bool value)
    {
        isPaused = value;
    }

    /// <summary>
    /// Returns the added seconds for the win message.
    /// </summary>
    public string AddWinTime()
    {
        AddTime(winTime);
        return winTime.ToString();
    }

    public void AddBonusTime()
    {
        AddTime(bonusTime);
    }


    // ========================= Private functions =========================
    private void AddTime(float value)
    {
        time += value;
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        label.SetText(Mathf.CeilToInt(time).ToString());
    }
    #endregion Functions
}
