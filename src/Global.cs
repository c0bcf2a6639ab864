/// <summary>
/// Holds process-wide game state: the current GameState and the player stored through SetPlayer,
/// which other scripts read through GetPlayer.
/// </summary>
public static class Global
{
    public static GameState State;
    private static Player player;

    public static void SetPlayer(Player newPlayer)
    {
        player = newPlayer;
    }

    public static Player GetPlayer()
    {
        return player;
    }
}
