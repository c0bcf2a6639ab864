using UnityEngine;
using Xunit;
using static Play;

public class MatchTests
{
    [Fact]
    public void StartingAGameResetsEverythingAndOpensTheFirstTutorialMatch()
    {
        Start();
        var resets = 0;
        Game.resetGameEvent.AddListener(() => resets++);
        WinMatches(6);
        var oldMums = Object.FindObjectsOfType<Mum>();

        Game.StartCoroutine(Game.ResetGame());
        RunUntil(() => resets == 1);

        Assert.Equal(GameState.Match, Global.State);
        Assert.Equal("Applejack Filly", Filly.GetFilly().name);
        Assert.Equal(new Vector3(0, 0, -4), Filly.transform.position);
        Assert.Equal(Filly.cameraPos, Find<Transform>("Camera Rig").parent);
        Assert.Equal("0", Text("Match Label"));
        Assert.Null(Text("Timer Label"));
        Assert.Empty(Find<BonusSpawner>("Bonus Spawner").AvailableBonuses);
        foreach (var mum in oldMums)
            Assert.Equal(mum.name == "Applejack Mum", !mum.IsHide);
        Assert.Equal(Find<Transform>("Tutorial Spot 1").position, TargetMum.transform.position);
    }

    [Fact]
    public void WalkingIntoHerMumWinsTheMatchAndGeneratesTheNextOne()
    {
        Start();
        var ends = 0;
        Game.matchEndEvent.AddListener(() => ends++);
        Input.SetAxis("Vertical", 1);
        RunUntil(() => GameManager.WonMatchCount == 1, 3);
        Input.SetAxis("Vertical", 0);

        Assert.Equal("1", Text("Match Label"));
        Assert.Equal("MARE FOUND\n +5s", Text("Info"));
        Assert.True(AnimatorIs(Filly, "Win") && AnimatorIs(TargetMum, "Win"));
        Assert.True(Playing("Mum Win"));
        Assert.Equal(1, ends);
        Assert.Equal(0.01f, Find<Transform>("Rating Bar").localScale.y, 4);
        Run(0.9f);
        Assert.Equal(GameState.Generating, Global.State);
        RunUntil(() => Global.State == GameState.Match, 3);
        Assert.Equal(Find<Transform>("Tutorial Spot 2").position, TargetMum.transform.position);
    }
}
