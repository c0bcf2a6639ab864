/*
 * Checks bonuses and obstacles the way a player meets them. Each test builds and plays a seeded
 * scene with Start, wins enough matches to unlock what it needs, then moves the filly onto objects
 * with Touch and steps the engine. It then reads animator states, UI texts, bonus slots and
 * playing clips. Take builds on Out: Out only wins matches until the named bonus shows, and Take
 * then touches it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class BonusTests
{
    private static BonusUI Slot(int i) => Find<BonusUI>($"Bonus Slot {i}");

    /// <summary>
    /// Touch moves the filly by position only, so any velocity set just before stays in place. The
    /// 0.1 s run gives the engine frames in which to deliver the contact.
    /// </summary>
    private static void Touch(Component target)
    {
        Filly.transform.position = target.transform.position;
        Run(0.1f);
    }

    /// <summary>
    /// Wins matches until the bonus is out.
    /// </summary>
    private static Bonus Out(string name)
    {
        var bonus = Find<Bonus>(name);
        // The loop stops after 40 wins. If the bonus still hides by then, it is returned hidden
        // and a later assert fails instead.
        for (var i = 0; i < 40 && bonus.IsHide; i++) WinMatches(1);
        return bonus;
    }

    private static Bonus Take(string name)
    {
        var bonus = Out(name);
        Touch(bonus);
        return bonus;
    }

    [Fact]
    public void CoolnessTakesASlotCountsDownAndProtectsTheFilly()
    {
        Start();
        // At 25 wins the Coolness bonus is the only one the spawner offers (see
        // MatchesGrowHarderWithTheWonCount), so Take can find it.
        WinMatches(25);
        var coolness = Take("Coolness Bonus");
        Assert.Equal("COOLNESS", Text("Coolness Bonus Info"));
        Assert.True(coolness.GetComponent<AudioSource>().isPlaying);
        Assert.True(BonusesManager.IsCoolness);
        Assert.Equal(BonusType.Coolness, Slot(1).GetBonusType());
        Assert.Equal("Coolness", Find<UnityEngine.UI.Image>("Bonus Slot 1 Icon").sprite.name);

        // Under coolness, touching a visible mum that is not the target hides her. Without
        // coolness the same touch makes both fall.
        var wrongMum = Object.FindObjectsOfType<Mum>().First(m => !m.IsHide && m != TargetMum);
        Touch(wrongMum);
        Run(0.5f);
        Assert.True(wrongMum.IsHide);
        Assert.True(AnimatorIs(Filly, "Idle"));
        var puddle = Object.FindObjectsOfType<Puddle>().First(p => !p.IsHide);
        // A speed of 5 would be fast enough to slip in a puddle, but under coolness the filly
        // stays Idle.
        Filly.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        Touch(puddle);
        Assert.True(AnimatorIs(Filly, "Idle"));
        Run(2.5f);
        // By 2.6 s after pickup, the taken bonus object itself is hidden again.
        Assert.True(coolness.IsHide);

        WinMatches(1);
        Run(3);
        Take("Coolness Bonus");
        // Taking coolness while it is active refills slot 1's countdown to 0.95–1 and leaves slot
        // 2 empty.
        Assert.InRange(Find<UnityEngine.UI.Image>("Bonus Slot 1 Countdown").fillAmount, .95f, 1);
        Assert.Equal(BonusType.None, Slot(2).GetBonusType());
        // Ten seconds after the refill the effect has ended: slot 1 is empty and "Bonus End"
        // plays.
        Run(10);
        Assert.False(BonusesManager.IsCoolness);
        Assert.Equal(BonusType.None, Slot(1).GetBonusType());
        Assert.True(Playing("Bonus End"));
    }

    [Fact]
    public void AttractionRandomAndAppleWorkUntilTheGameEnds()
    {
        Start();
        // Fifty wins make three bonuses available.
        WinMatches(50);
        Take("Attraction Bonus");
        Assert.True(BonusesManager.IsAttraction);
        // With attraction the target mum holds her Win animation, even after the next win at 141.
        Assert.True(AnimatorIs(TargetMum, "Win"));
        WinMatches(1);
        Assert.True(AnimatorIs(TargetMum, "Win"));

        var random = Take("Random Bonus");
        // Text gives null for a disabled label. A non-null info text on another bonus therefore
        // means the random bonus has turned into a real one; the wait lasts at most 2 s, which is
        // 120 steps.
        RunUntil(() => Object.FindObjectsOfType<Bonus>().Any(b => b != random && Text($"{b.name} Info") != null), 2);
        Assert.False(Find<SpriteRenderer>("Random Bonus Sprite").enabled);
        var taken = Object.FindObjectsOfType<Bonus>().Single(b => b != random && Text($"{b.name} Info") != null);
        // The chosen bonus appears exactly where the random one was.
        Assert.Equal(random.transform.position, taken.transform.position);

        // Invoking the end event directly clears both bonus flags and both slots and sends the mum
        // back to Idle.
        Game.gameEndEvent.Invoke();
        Assert.False(BonusesManager.IsAttraction || BonusesManager.IsCoolness);
        Assert.Equal(BonusType.None, Slot(1).GetBonusType());
        Assert.Equal(BonusType.None, Slot(2).GetBonusType());
        Assert.True(AnimatorIs(TargetMum, "Idle"));

        // Seed 2 builds a different scene. Seventy-five wins make four bonuses available, Apple
        // among them.
        Start(2);
        WinMatches(75);
        var apple = Out("Apple Bonus");
        var before = int.Parse(Text("Timer Label"));
        Touch(apple);
        // The 9–10 range allows the clock to tick once during the 0.1 s touch.
        Assert.InRange(int.Parse(Text("Timer Label")) - before, 9, 10);

        random = Take("Random Bonus");
        Game.gameEndEvent.Invoke();
        Run(1);
        // One second after the end, no bonus other than Apple shows an info text.
        Assert.DoesNotContain(Object.FindObjectsOfType<Bonus>(), b => b != apple && Text($"{b.name} Info") != null);
    }

    [Fact]
    public void AFastFillySlipsInAPuddleAndGetsUp()
    {
        Start();
        WinMatches(10);
        var puddle = Object.FindObjectsOfType<Puddle>().First(p => !p.IsHide);
        // A speed of 2 is too slow to slip, so the filly stays Idle at 176.
        Filly.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 2);
        Touch(puddle);
        Assert.True(AnimatorIs(Filly, "Idle"));
        Filly.transform.position = puddle.transform.position + new Vector3(-2, 0, 0);
        Run(0.1f);
        // Starting 0.8 to the left and moving right at 4 carries her into the puddle. She falls
        // ("Lose") and is back to Idle 3 s later.
        Filly.transform.position = puddle.transform.position + new Vector3(-.8f, 0, 0);
        Filly.GetComponent<Rigidbody>().velocity = new Vector3(4, 0, 0);
        Run(0.2f);
        Assert.True(AnimatorIs(Filly, "Lose"));
        Run(3);
        Assert.True(AnimatorIs(Filly, "Idle"));
    }

    [Fact]
    public void UnderCoolnessABumpedBarrierFallsAndResets()
    {
        Start();
        WinMatches(25);
        // After 25 wins at least three barriers are visible; ten were visible at 24 wins.
        var barriers = Object.FindObjectsOfType<Barrier>().Where(b => !b.IsHide).ToList();
        Touch(barriers[0]);
        Run(1);
        // Without coolness, a bumped barrier stays upright at ground height, to 3 decimals, and
        // stays visible.
        Assert.Equal(0, barriers[0].transform.position.y, 3);
        Assert.False(barriers[0].IsHide);

        Take("Coolness Bonus");
        var spot = barriers[1].transform.position;
        Touch(barriers[1]);
        Run(0.3f);
        // Under coolness the bumped barrier loses its collider within 0.3 s. A second later its
        // sprite is off and it stands back at its spot on the ground, unrotated.
        Assert.False(barriers[1].GetComponent<Collider>().enabled);
        Run(1);
        Assert.False(Find<SpriteRenderer>($"{barriers[1].name} Sprite").enabled);
        Assert.Equal(new Vector3(spot.x, 0, spot.z), barriers[1].transform.position);
        Assert.Equal(Vector3.zero, barriers[1].transform.eulerAngles);

        Touch(barriers[2]);
        Run(0.4f);
        // Ending the game 0.4 s after a bump leaves the barrier on the ground and kinematic.
        Game.gameEndEvent.Invoke();
        Assert.Equal(0, barriers[2].transform.position.y, 3);
        Assert.True(barriers[2].GetComponent<Rigidbody>().isKinematic);
    }
}
