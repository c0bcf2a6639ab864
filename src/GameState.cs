/// <summary>
/// Where the game is: before any game (Menu), playing a match, generating the next one, or ended.
/// </summary>
public enum GameState
{
    Menu,
    Match,
    Generating,
    End
}
