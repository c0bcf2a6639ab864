/*
 * Coordinates active bonuses. It assigns each bonus type to a UI slot and exposes static
 * attraction and coolness flags that other scripts read. It also picks random pickup sounds and
 * keeps listeners that run once at game end. Collecting a type that is already shown resets that
 * slot's countdown instead of taking a new slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BonusesManager : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private BonusUI[] bonusesUI;
    [SerializeField] private Sprite[] sprites;

    [Header("Audio")]
    [SerializeField] private AudioClip[] bonusSounds;
    [SerializeField] private AudioSource audioPlayer;

    public static bool IsAttraction { get; private set; }
    public static bool IsCoolness { get; private set; }

    private readonly List<UnityAction> actions = new();

    /// <summary>
    /// Clears the type's flag and plays the audio source's own clip; types without a flag only play
    /// the sound.
    /// </summary>
    public void OnBonusEnd(BonusType type)
    {
        SetBonusActive(type, false);
        audioPlayer.Play();
    }

    public void AddBonusUI(BonusType type)
    {
        var ui = FindSameBonus(type);
        if (ui)
        {
            ui.ResetCountdown();
            return;
        }

        // A free slot is one reporting BonusType.None. Sprites are indexed by the enum's integer
        // value, so the array order must follow the enum.
        ui = FindSameBonus(BonusType.None);
        StartCoroutine(ui.Activate(type, sprites[(int)type]));
        SetBonusActive(type, true);
    }

    public void AddBonusListener(UnityAction action)
    {
        actions.Add(action);
    }

    public void RemoveBonusListener(UnityAction action)
    {
        actions.Remove(action);
    }

    public AudioClip ChooseSound()
    {
        // The integer Random.Range excludes its upper bound, so every index of bonusSounds can be
        // picked.
        var i = Random.Range(0, bonusSounds.Length);
        return bonusSounds[i];
    }

    /// <summary>
    /// Slots are hidden and both flags cleared before the listeners run, so listeners already see
    /// bonuses as inactive.
    /// </summary>
    public void OnGameEnd()
    {
        foreach (var ui in bonusesUI) ui.Hide();
        IsAttraction = false;
        IsCoolness = false;
        // Each pass invokes the first action and removes it until the list is empty.
        while (actions.Count > 0)
        {
            actions[0].Invoke();
            actions.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only attraction and coolness have flags; any other type leaves both unchanged.
    /// </summary>
    private static void SetBonusActive(BonusType type, bool value)
    {
        switch (type)
        {
            case BonusType.Attraction:
                IsAttraction = value;
                break;
            case BonusType.Coolness:
                IsCoolness = value;
                break;
        }
    }

    private BonusUI FindSameBonus(BonusType type)
    {
        foreach (var ui in bonusesUI)
            if (ui.GetBonusType() == type)
                return ui;
        return null;
    }
}
