/// <summary>
/// The fillies and their mums, in the order of GameManager's lists; Random picks another one.
/// </summary>
public enum MareEnum
{
    Applejack,
    Fluttershy,
    Pinkie,
    Rarity,
    Random
}
