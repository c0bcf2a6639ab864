/// <summary>
/// Bonus kinds, in the order of BonusesManager's sprites; None marks a free bonus slot.
/// </summary>
public enum BonusType
{
    None,
    Apple,
    Attraction,
    Coolness
}
