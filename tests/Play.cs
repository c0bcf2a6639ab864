using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's static state and the engine stand-in's scene are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene as a player would; the engine delivers touches as it does in the game.
/// </summary>
public static class Play
{
    public static GameManager Game => Object.FindObjectsOfType<GameManager>()[0];
    public static Player Filly => Global.GetPlayer();

    public static void Start(int seed = 1)
    {
        Scene.Build(seed);
        Scene.Play();
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static string Text(string name) => Find<Text>(name).enabled ? Find<Text>(name).text : null;

    public static Mum TargetMum => Find<Mum>(Filly.GetFilly().name.Replace("Filly", "Mum"));

    public static void Run(float seconds) => EngineLoop.Run(seconds);

    public static void RunUntil(System.Func<bool> condition, float seconds = 30)
    {
        for (var i = 0; i < seconds * 60 && !condition(); i++) EngineLoop.Step();
        Assert.True(condition());
    }

    /// <summary>
    /// Puts the filly onto her mum once the match is on, and waits for the win.
    /// </summary>
    public static void WinMatches(int count)
    {
        for (var i = 0; i < count; i++)
        {
            var won = GameManager.WonMatchCount;
            RunUntil(() => Global.State == GameState.Match);
            Filly.transform.position = TargetMum.transform.position;
            RunUntil(() => GameManager.WonMatchCount == won + 1, 1);
        }
        RunUntil(() => Global.State != GameState.Generating);
    }

    public static bool Playing(string clip) =>
        Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);

    public static bool AnimatorIs(Component mare, string state) =>
        mare.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
}
