/*
 * Checks the stage around the matches: the rating machine's bar, bulbs, stars and lamp, the
 * victory stage, music and mixer snapshots, lights, bloom, and the camera rig. Tests start
 * coroutines on scene behaviours directly and then step the engine with Run. Their assertions
 * therefore depend on the elapsed seconds given. On and off states are read from sprite and
 * material names.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;
using static Play;

public class StageTests
{
    private static RatingMachine Machine => Find<RatingMachine>("Rating Machine");

    private static void ShowRating()
    {
        Machine.StartCoroutine(Machine.ShowRating());
        // Six seconds is long enough for the whole rating animation, as the first test shows by
        // checking its end after 1 + 5 s.
        Run(6);
    }

    private static bool Lit(string bulb) => Find<SpriteRenderer>(bulb).sprite.name == "Bulb On";

    [Fact]
    public void TheRatingMachineLightsAStarAtTwentyFiveWinsAndCelebratesOnlyAfterTheGame()
    {
        Start();
        WinMatches(24);
        Machine.StartCoroutine(Machine.ShowRating());
        Run(1);
        Assert.True(Playing("Rating"));
        // One second in, the rating clip plays and the match label is counting up and still shows
        // less than 24.
        Assert.True(int.Parse(Text("Match Label")) < 24);
        Run(5);
        // After 24 wins the bar rests at 0.24, the label is hidden, Bulb 1 is still off and
        // "Rating End" plays.
        Assert.Equal(.24f, Find<Transform>("Rating Bar").localScale.y, 4);
        Assert.Null(Text("Match Label"));
        Assert.False(Lit("Bulb 1"));
        Assert.True(Playing("Rating End"));

        WinMatches(1);
        ShowRating();
        // The 25th win lights Bulbs 1 and 2 and Star 1. Bulb 3 stays off.
        Assert.True(Lit("Bulb 1") && Lit("Bulb 2") && !Lit("Bulb 3"));
        Assert.Equal("Light On", Find<MeshRenderer>("Star 1").material.name);
        // During a game the rating does not show the player's filly. She appears only after the
        // game has ended.
        Assert.Null(GameObject.Find("Applejack Filly"));
        // Two hundred seconds, or 12000 steps, is enough for the match timer to run out and end
        // the game.
        RunUntil(() => Global.State == GameState.End, 200);
        ShowRating();
        Assert.NotNull(GameObject.Find("Applejack Filly"));

        Game.StartCoroutine(Game.ResetGame());
        Run(3);
        // A reset empties the bar and turns Star 1 off.
        Assert.Equal(0, Find<Transform>("Rating Bar").localScale.y);
        Assert.Equal("Light Off", Find<MeshRenderer>("Star 1").material.name);
    }

    [Fact]
    public void TheVictoryLampNeedsAllHundredWins()
    {
        Start();
        WinMatches(99);
        ShowRating();
        // Ninety-nine wins light Bulb 6 but not Bulb 7, and the lamp, which is the machine's
        // second material, stays off.
        Assert.True(Lit("Bulb 6") && !Lit("Bulb 7"));
        Assert.Equal("Light Off", Find<MeshRenderer>("Rating Machine").materials[1].name);
        WinMatches(1);
        ShowRating();
        // The hundredth win lights Bulbs 7 and 8, turns the lamp on, plays "Fanfare" and puts the
        // Rarity filly in Victory.
        Assert.True(Lit("Bulb 7") && Lit("Bulb 8"));
        Assert.Equal("Light On", Find<MeshRenderer>("Rating Machine").materials[1].name);
        Assert.True(Playing("Fanfare"));
        Assert.True(AnimatorIs(Find<Animator>("Rarity Filly"), "Victory"));
    }

    [Fact]
    public void TheCelebrationShowsFilliesAndMaresAndHidesThem()
    {
        Start();
        var stage = Find<VictoryManager>("Victory Stage");
        var mare = Find<Mare>("Applejack Stage Mare");
        // The stage methods are called directly, without winning any matches. Each star level
        // moves the Pinkie filly on from Show to Win to Victory and brings in the mare.
        stage.OneStar();
        Assert.True(AnimatorIs(Find<Animator>("Pinkie Filly"), "Show"));
        stage.TwoStar();
        Run(0.5f);
        Assert.True(AnimatorIs(Find<Animator>("Pinkie Filly"), "Win"));
        Assert.False(mare.IsHide);
        stage.ThreeStar();
        Assert.True(AnimatorIs(mare, "Win"));
        stage.Victory();
        Assert.True(AnimatorIs(Find<Animator>("Pinkie Filly"), "Victory"));

        stage.HideMares();
        Run(1.1f);
        // HideMares removes both the fillies and the mares within 1.1 s.
        Assert.Null(GameObject.Find("Pinkie Filly"));
        Assert.True(mare.IsHide);

        stage.OneStar();
        stage.TwoStar();
        Run(0.5f);
        stage.HidePlayerFilly();
        Run(1.1f);
        // HidePlayerFilly hides only the player's filly and the mare. The Pinkie filly stays.
        Assert.Null(GameObject.Find("Applejack Filly"));
        Assert.NotNull(GameObject.Find("Pinkie Filly"));
        Assert.True(mare.IsHide);
    }

    [Fact]
    public void MusicPlaysTheThemeTheVictoryAndFadesBack()
    {
        Start();
        var music = Find<MusicManager>("Music");
        Assert.True(Playing("Main Theme"));
        music.OnPause();
        // Pausing and resuming switch the mixer to the "Pause Effects" and "Game Effects"
        // snapshots.
        Assert.Equal("Pause Effects", AudioMixerSnapshot.LastTaken.name);
        music.OnResume();
        Assert.Equal("Game Effects", AudioMixerSnapshot.LastTaken.name);

        WinMatches(100);
        Run(4.1f);
        music.OnCreditsEnd();
        Run(5);
        Assert.True(Playing("Victory Loop"));
        // Five seconds after the credits end, the victory loop is still playing while its volume
        // fades. Six seconds later the main theme plays at full volume.
        Assert.True(Find<AudioSource>("Music").volume < 1);
        Run(6);
        Assert.True(Playing("Main Theme"));
        Assert.Equal(1, Find<AudioSource>("Music").volume);
    }

    [Fact]
    public void LightsGoOffAndOnOnce()
    {
        Start();
        var lights = Find<LightManager>("Light Manager");
        var mum = Find<SpriteRenderer>("Applejack Mum Sprite");
        lights.LightOff();
        Assert.Equal(2, Find<Light>("Point Light").intensity);
        Assert.Equal(0, RenderSettings.ambientIntensity);
        // GameObject.Find returns null, so the directional light is no longer active after
        // LightOff.
        Assert.Null(GameObject.Find("Directional Light"));
        Assert.Equal(Color.black, mum.color);
        Assert.Equal("Sprite", mum.material.name);
        Assert.True(Playing("Light Off"));
        Run(1.1f);
        // A second LightOff 1.1 s later does not replay the clip.
        lights.LightOff();
        Assert.False(Playing("Light Off"));
        lights.LightOn();
        // LightOn restores point light 18, ambient 1, the directional light, white sprites and the
        // "Lit" material.
        Assert.Equal(18, Find<Light>("Point Light").intensity);
        Assert.Equal(1, RenderSettings.ambientIntensity);
        Assert.NotNull(GameObject.Find("Directional Light"));
        Assert.Equal(Color.white, mum.color);
        Assert.Equal("Lit", mum.material.name);
        Assert.True(Playing("Light On"));
    }

    [Fact]
    public void BloomEasesBetweenItsLevels()
    {
        Start();
        var bloomController = Find<BloomController>("Global Volume");
        Find<Volume>("Global Volume").sharedProfile.TryGet(out Bloom bloom);
        Assert.Equal(1.5f, bloom.intensity.value);
        bloomController.SetBloom(true);
        Run(1);
        // Starting from 1.5, SetBloom(true) has reached 4–5 after one second and 6 after two.
        Assert.InRange(bloom.intensity.value, 4, 5);
        Run(1);
        Assert.Equal(6, bloom.intensity.value);
        bloomController.SetBloom(false);
        Run(0.5f);
        bloomController.SetBloom(true);
        Run(1);
        // Turning bloom off for 0.5 s and back on still reaches 6 within a second. Two seconds
        // after switching off, it is back at 1.5.
        Assert.Equal(6, bloom.intensity.value);
        bloomController.SetBloom(false);
        Run(2);
        Assert.Equal(1.5f, bloom.intensity.value);
    }

    [Fact]
    public void TheCameraFollowsTheFillyPullsInAtWallsAndGoesToTheMenu()
    {
        Start();
        var rig = Find<CameraController>("Camera Rig");
        var camera = Find<Transform>("Main Camera");
        var sprite = Find<SpriteRenderer>("Filly Sprite");
        Filly.transform.position = new Vector3(0, 0, -6);
        Run(0.1f);
        Assert.Equal("Transparent", sprite.material.name);
        // At z -6, 2 behind her start, the filly sprite turns transparent with alpha 0.5–0.99, and
        // the camera is pulled in closer than local z -3.
        Assert.InRange(sprite.material.color.a, .5f, .99f);
        Assert.True(camera.localPosition.z > -3);
        Filly.transform.position = new Vector3(0, 0, -3);
        Run(0.1f);
        Assert.Equal("Opaque", sprite.material.name);
        // At z -3 the sprite is opaque again and the camera is back at its local position (0,
        // 1.97, -4).
        Assert.Equal(new Vector3(0, 1.97f, -4), camera.localPosition);

        rig.StartCoroutine(rig.GoToMenu(Find<Transform>("Menu"), Vector3.zero, new Vector3(10, 45, 0)));
        Run(1);
        // GoToMenu reparents the rig under Menu and turns it to a yaw of 45 within a second.
        Assert.Equal(Find<Transform>("Menu"), rig.transform.parent);
        Assert.Equal(45, rig.transform.eulerAngles.y, 1);
        Filly.SetCameraFollow(true);
        Run(0.1f);
        Assert.Equal(45, Filly.transform.eulerAngles.y, 1);
        Filly.SetCameraFollow(false);
        // Camera follow turns the filly to the rig's 45-degree yaw. Turning it off brings her
        // straight back to 0.
        Assert.Equal(0, Filly.transform.eulerAngles.y, 1);

        rig.StartCoroutine(rig.GoToPlayer());
        Run(1);
        Assert.True(rig.CameraOnPlayer);
        // GoToPlayer returns the rig to the player with zero local offset within a second.
        Assert.Equal(Vector3.zero, rig.transform.localPosition);
    }
}
