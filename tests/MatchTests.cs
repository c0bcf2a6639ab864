/*
 * Follows a match from start to end: resetting, winning by reaching the target mum, the generating
 * phase between matches, input, wrong-mum falls, the timer, the hundredth win, exiting and hiding
 * scene objects. Event listeners count invocations. Won-match counts drive difficulty, so tests
 * call WinMatches to reach the level they check.
 */
using System.Linq;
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
        // The listener is added after Start, so only the reset started at 232 is counted.
        Game.resetGameEvent.AddListener(() => resets++);
        WinMatches(6);
        // FindObjectsOfType also returns hidden mums, so 243 can check which of them a reset
        // shows.
        var oldMums = Object.FindObjectsOfType<Mum>();

        Game.StartCoroutine(Game.ResetGame());
        RunUntil(() => resets == 1);

        Assert.Equal(GameState.Match, Global.State);
        Assert.Equal("Applejack Filly", Filly.GetFilly().name);
        // The filly returns to her start point at z -4, and the camera rig is reparented to her
        // camera position.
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
        // Holding Vertical at 1 walks the filly forward into her mum. The wait lasts at most 3 s,
        // which is 180 steps.
        RunUntil(() => GameManager.WonMatchCount == 1, 3);
        Input.SetAxis("Vertical", 0);

        Assert.Equal("1", Text("Match Label"));
        // The info text spans two lines and names the 5-second time bonus.
        Assert.Equal("MARE FOUND\n +5s", Text("Applejack Mum Info"));
        Assert.True(AnimatorIs(Filly, "Win") && AnimatorIs(TargetMum, "Win"));
        Assert.True(Playing("Mum Win"));
        Assert.Equal(1, ends);
        // One win sets the rating bar to 0.01; 24 wins give 0.24 in StageTests, so each win adds
        // 0.01.
        Assert.Equal(0.01f, Find<Transform>("Rating Bar").localScale.y, 4);
        Run(0.9f);
        // 0.9 s after the win the next match is being generated. It returns to Match within 3 s,
        // with the target at the second tutorial spot.
        Assert.Equal(GameState.Generating, Global.State);
        RunUntil(() => Global.State == GameState.Match, 3);
        Assert.Equal(Find<Transform>("Tutorial Spot 2").position, TargetMum.transform.position);
    }

    [Fact]
    public void AxesWalkTheFillyAndRotateTurnsFillyAndCameraOnlyDuringAGame()
    {
        // The scene is built but not played, so both axes leave position and heading unchanged.
        Scene.Build(1);
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Rotate", 1);
        Run(1);
        Assert.Equal(new Vector3(0, 0, -4), Filly.transform.position);
        Assert.Equal(0, Filly.transform.eulerAngles.y, 1);

        Input.SetAxis("Rotate", 0);
        Scene.Play();
        Run(0.3f);
        Assert.True(AnimatorIs(Filly, "Walk"));
        Assert.True(Filly.transform.position.z > -4);
        Input.SetAxis("Vertical", 0);
        Run(0.1f);
        Assert.True(AnimatorIs(Filly, "Idle"));

        Input.SetAxis("Rotate", 1);
        // A single frame of Rotate input is enough for a full 90-degree turn of both the filly and
        // the camera rig within a second.
        EngineLoop.Step();
        Input.SetAxis("Rotate", 0);
        Run(1);
        Assert.Equal(90, Filly.transform.eulerAngles.y, 1);
        Assert.Equal(90, Find<Transform>("Camera Rig").eulerAngles.y, 1);
    }

    [Fact]
    public void MatchesGrowHarderWithTheWonCount()
    {
        Start();
        // Counts only visible instances, since FindObjectsOfType also returns hidden ones.
        int Shown<T>() where T : Hideable => Object.FindObjectsOfType<T>().Count(h => !h.IsHide);
        // Cumulative wins checked below: at 2, two mums and no timer; at 3, timer and hint; at 4,
        // four mums and no hint; at 5, a new filly; at 9, no puddles; at 10, three puddles; at 15,
        // one barrier; at 24, ten barriers and no bonus; at 25, only Coolness.
        WinMatches(2);
        Assert.Equal(2, Shown<Mum>());
        Assert.False(TargetMum.IsHide);
        Assert.Null(Text("Timer Label"));
        WinMatches(1);
        Assert.Equal("Hurry, the clock is ticking", Text("Hint Label"));
        var time = Text("Timer Label");
        Run(2);
        Assert.NotEqual(time, Text("Timer Label"));
        WinMatches(1);
        Assert.Null(Text("Hint Label"));
        Assert.Equal(4, Shown<Mum>());
        Assert.Equal("Applejack Filly", Filly.GetFilly().name);
        WinMatches(1);
        Assert.NotEqual("Applejack Filly", Filly.GetFilly().name);
        WinMatches(4);
        Assert.Equal(0, Shown<Puddle>());
        WinMatches(1);
        Assert.Equal(3, Shown<Puddle>());
        WinMatches(5);
        Assert.Equal(1, Shown<Barrier>());
        WinMatches(9);
        Assert.Equal(10, Shown<Barrier>());
        Assert.Equal(0, Shown<Bonus>());
        WinMatches(1);
        Assert.Equal(new Hideable[] { Find<Bonus>("Coolness Bonus") }, Find<BonusSpawner>("Bonus Spawner").AvailableBonuses);
        Assert.Equal(1, Shown<Bonus>());
        WinMatches(25);
        // At 50 wins three bonuses are available and ambient light is 0. At 51 ambient light is 1,
        // and at 75 four bonuses are available with one shown.
        Assert.Equal(3, Find<BonusSpawner>("Bonus Spawner").AvailableBonuses.Count);
        Assert.Equal(0f, RenderSettings.ambientIntensity);
        WinMatches(1);
        Assert.Equal(1f, RenderSettings.ambientIntensity);
        WinMatches(24);
        Assert.Equal(4, Find<BonusSpawner>("Bonus Spawner").AvailableBonuses.Count);
        Assert.Equal(1, Shown<Bonus>());
    }

    [Fact]
    public void TheWrongMumMakesBothFallAndRecover()
    {
        Start();
        WinMatches(2);
        var wrongMum = Object.FindObjectsOfType<Mum>().First(m => !m.IsHide && m != TargetMum);
        Filly.transform.position = wrongMum.transform.position;
        Run(0.1f);
        // The filly may fall either way.
        Assert.True(AnimatorIs(Filly, "Lose") || AnimatorIs(Filly, "Lose Inverse"));
        Assert.True(AnimatorIs(wrongMum, "Lose"));
        Assert.Equal("WRONG MARE", Text($"{wrongMum.name} Info"));
        Assert.Equal(Color.red, Find<UnityEngine.UI.Text>($"{wrongMum.name} Info").color);
        Assert.True(Playing("Mum Lose"));
        // Three seconds later both are Idle and the same match goes on.
        Run(3);
        Assert.True(AnimatorIs(Filly, "Idle") && AnimatorIs(wrongMum, "Idle"));
        Assert.Equal(GameState.Match, Global.State);
    }

    [Fact]
    public void RunningOutOfTimeLosesTheGame()
    {
        Start();
        var ends = 0;
        Game.gameEndEvent.AddListener(() => ends++);
        WinMatches(3);
        // The light is switched off so that 370 can show the loss turning ambient light back on.
        Find<LightManager>("Light Manager").LightOff();
        // Three wins in, the clock runs out between 44 and 46 seconds later.
        Run(44);
        Assert.Equal(GameState.Match, Global.State);
        Run(2);
        Assert.Equal(GameState.End, Global.State);
        Assert.Equal("0", Text("Timer Label"));
        Assert.True(AnimatorIs(Filly, "Lose"));
        Assert.Equal(1f, RenderSettings.ambientIntensity);
        Assert.Equal(1, ends);
        Run(1);
        // The end event fires once; another second of running does not fire it again.
        Assert.Equal(1, ends);
    }

    [Fact]
    public void TheHundredthWonMatchWinsTheGame()
    {
        Start();
        var ends = 0;
        Game.gameEndEvent.AddListener(() => ends++);
        WinMatches(100);
        Assert.Equal(GameState.End, Global.State);
        Assert.Equal("100", Text("Match Label"));
        // On the hundredth win the game ends with the timer hidden, and "Victory Intro" gives way
        // to "Victory Loop" after about 4.1 s.
        Assert.Null(Text("Timer Label"));
        Assert.Equal(1, ends);
        Assert.True(Playing("Victory Intro"));
        Run(4.1f);
        Assert.True(Playing("Victory Loop"));
    }

    [Fact]
    public void ExitingHidesHintsMatchLabelAndTimer()
    {
        Start();
        WinMatches(3);
        // Exiting hides the three labels without any engine step.
        Game.ExitGame();
        Assert.Null(Text("Hint Label"));
        Assert.Null(Text("Match Label"));
        Assert.Null(Text("Timer Label"));
    }

    [Fact]
    public void SceneObjectsHideAndShowTogether()
    {
        Start();
        WinMatches(2);
        var mums = Object.FindObjectsOfType<Mum>().Where(m => !m.IsHide).ToList();
        Game.HideSceneObjects();
        Run(0.5f);
        Assert.True(Filly.IsHide && mums.All(m => m.IsHide));
        Game.ShowSceneObjects();
        Run(0.5f);
        // ShowSceneObjects brings the mums back in Idle, while ShowVictorySceneObjects at 417
        // brings them back in Win.
        Assert.True(!Filly.IsHide && mums.All(m => !m.IsHide && AnimatorIs(m, "Idle")));
        Game.HideSceneObjects();
        Run(0.5f);
        Game.ShowVictorySceneObjects();
        Run(0.5f);
        Assert.True(!Filly.IsHide && mums.All(m => !m.IsHide && AnimatorIs(m, "Win")));
    }
}
