using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The players' items in a Diamond Grab round: picked in the item menu during the round's intro, used with the use key (X).
/// Alice hosts and makes Bob (player 2) the seeker; Carol, when there, is a second hider.
/// </summary>
public class ItemTests
{
    static void Start(GameProcess host, params GameProcess[] guests)
    {
        host.WaitForScreen("MainPlayButton");
        host.Send("click MainPlayButton", "click PlayHostButton", "click PlayHostPublicButton");
        host.WaitForScreen("PlayerCountText: \"1 / 8\"");
        for (int i = 0; i < guests.Length; i++)
        {
            guests[i].WaitForScreen("MainPlayButton");
            guests[i].Send("click MainPlayButton", "click PlayFindButton");
            guests[i].WaitForScreen("SessionName: \"Alice\"");
            guests[i].Send("click JoinButton");
            guests[i].WaitForScreen("PlayerCountText: \"" + (i + 2) + " / 8\"");
            guests[i].Send("click ReadyUpToggle");
        }
        host.WaitForScreen("ReadyIconText");
        host.Send("click MatchOptionsButton", "set MaxRoundsSlider 2", "set RoundTimeSlider 180", "click PanelExtraButton",
            "click SeekerPlayer2", "click PanelCloseButton", "click ReadyUpToggle", "wait 1", "click StartButton");
    }

    /// <summary>
    /// As soon as each player's round intro shows, moves through its item menu with the keys; returns the descriptions
    /// of the highlighted items, which the players hold when the intro ends.
    /// </summary>
    static string[] Pick(params (GameProcess Game, string Keys)[] picks)
    {
        foreach (var (game, keys) in picks)
        {
            game.WaitForScreen("IntroRoundText: \"Round 1\"");
            game.Send(keys.Split(' ', StringSplitOptions.RemoveEmptyEntries).SelectMany(k => new[] { "key " + k, "wait 0.1" }).Append("screen").ToArray());
        }
        return picks.Select(p => Regex.Match(p.Game.WaitFor("=== end ==="), "ItemDescriptionText: \"(.*)\"").Groups[1].Value).ToArray();
    }

    /// <summary>Runs the commands, then returns what was printed up to the end of a screen taken after them.</summary>
    static string Do(GameProcess game, params string[] commands)
    {
        game.Send(commands);
        game.Send("screen");
        return game.WaitFor("=== end ===");
    }

    /// <summary>Waits for the round's timer, then for the countdown that frees the players.</summary>
    static void Play(params GameProcess[] games)
    {
        foreach (var game in games)
        {
            game.WaitForScreen("TimerUI");
        }
        foreach (var game in games)
        {
            Do(game, "wait 3");
        }
    }

    /// <summary>Presses the use key until the item's object shows (each player's cooldown runs on its own clock).</summary>
    static void Use(GameProcess game, string made)
    {
        for (int i = 0; i < 15; i++)
        {
            if (Lines(Do(game, "key X", "wait 0.2", "debug " + made), made).Length > 0)
            {
                return;
            }
            Do(game, "wait 2");
        }
        Assert.Fail(made + " never made");
    }

    /// <summary>The lines of "debug NAME" output for objects named exactly NAME.</summary>
    static string[] Lines(string seen, string name)
    {
        return seen.Split('\n').Where(l => l.StartsWith("debug " + name + " ")).ToArray();
    }

    static float[] At(string line)
    {
        var m = Regex.Match(line, @"at=\((.*), (.*), (.*)\)");
        return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    static float Distance(string a, string b)
    {
        float[] p = At(a), q = At(b);
        return MathF.Sqrt(p.Zip(q, (x, y) => (x - y) * (x - y)).Sum());
    }

    /// <summary>The hider's shown hat and shirt.</summary>
    static string Outfit(GameProcess game)
    {
        string seen = Do(game, "debug Hair", "debug Shirt");
        return string.Join(" ", seen.Split('\n').Where(l => l.Contains("active=True parent=PlayerModel")).Select(l => l.Split(' ')[1]));
    }

    [Fact]
    public void AHiderSwapsClothesOnBothScreensAndTheSeekersClueShowsTheNewShirt() => GameProcess.Attempts(3, AHiderSwapsClothesOnBothScreensAndTheSeekersClueShowsTheNewShirtOnce);

    private void AHiderSwapsClothesOnBothScreensAndTheSeekersClueShowsTheNewShirtOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        Start(alice, bob);
        // Right then left comes back to the first hider item; the seeker keeps the first seeker item.
        Assert.Equal(new[] { "Swap your hat and shirt for new ones.", "Reveals the colour of a hider's shirt." },
            Pick((alice, "D A"), (bob, "")));
        Play(alice, bob);

        string before = Outfit(alice);
        Assert.Matches("^Hair\\d+ Shirt\\d+$", before);
        Assert.Equal(before, Outfit(bob));
        Do(alice, "key X", "wait 0.5");
        string after = Outfit(alice);
        Assert.NotEqual(before.Split(' ')[1], after.Split(' ')[1]);
        Assert.Equal(after, Outfit(bob));
        // The puff of smoke shows where the hider changed, on both screens.
        Assert.NotEmpty(Lines(Do(bob, "debug CloudBurstPS(Clone)"), "CloudBurstPS(Clone)"));
        Assert.NotEmpty(Lines(Do(alice, "debug CloudBurstPS(Clone)"), "CloudBurstPS(Clone)"));

        // The clue, ready 20 s into the round, shows the shirt the hider wears now.
        string clue = Do(bob, "wait 21", "key X", "wait 0.2");
        Assert.Contains("Clothes Clue displaying shirt:" + after.Split(' ')[1].Substring(5) + "\n", clue);
    }

    [Fact]
    public void TheSeekersFreezeRayHoldsTheHiderAndTheHidersIcicleFlies() => GameProcess.Attempts(3, TheSeekersFreezeRayHoldsTheHiderAndTheHidersIcicleFliesOnce);

    private void TheSeekersFreezeRayHoldsTheHiderAndTheHidersIcicleFliesOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        Start(alice, bob);
        Assert.Equal(new[] { "Launch an icicle that freezes the player it hits.", "Aim and fire to freeze a hider in place." },
            Pick((alice, "D D D D"), (bob, "A")));
        Play(alice, bob);

        // The freeze ray is ready 25 s into the round: aim with the use key, fire with the mouse.
        Do(bob, "wait 27");
        bob.Send("key X", "aim P_Entity_Player_Hider(Clone)", "mouse 0", "wait 0.5", "debug StatusIcon");
        string held = Do(alice, "wait 1", "debug StatusIcon", "debug P_Entity_Player_Hider(Clone)", "key W 1", "wait 1.1",
            "debug P_Entity_Player_Hider(Clone)", "debug StatusIcon");
        Assert.All(Lines(held, "StatusIcon"), l => Assert.Contains("active=True", l));
        var spots = Lines(held, "P_Entity_Player_Hider(Clone)");
        Assert.True(Distance(spots[0], spots[1]) < 0.01f, held);
        Assert.Contains("debug StatusIcon active=True", bob.WaitFor("debug StatusIcon"));

        // Five seconds on, the hider walks again.
        string free = Do(alice, "wait 4", "key W 1", "wait 1.1", "debug P_Entity_Player_Hider(Clone)", "debug StatusIcon");
        Assert.True(Distance(spots[1], Lines(free, "P_Entity_Player_Hider(Clone)")[0]) > 1, free);
        Assert.Contains("debug StatusIcon active=False", free);

        // The hider's icicle flies on the seeker's screen too.
        Use(alice, "P_Icicle(Clone)");
        var icicle = Lines(Do(bob, "wait 0.5", "debug P_Icicle(Clone)", "wait 0.2", "debug P_Icicle(Clone)"), "P_Icicle(Clone)");
        Assert.Equal(2, icicle.Length);
        Assert.True(Distance(icicle[0], icicle[1]) > 1, string.Join("\n", icicle));
    }

    [Fact]
    public void TheBoobyTrapGoesOffUnderTheOtherHiderAndTheSniperVisionShotMeetsABody() => GameProcess.Attempts(3, TheBoobyTrapGoesOffUnderTheOtherHiderAndTheSniperVisionShotMeetsABodyOnce);

    private void TheBoobyTrapGoesOffUnderTheOtherHiderAndTheSniperVisionShotMeetsABodyOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        using var carol = new GameProcess("Carol", null, sessions);
        Start(alice, bob, carol);
        Assert.Equal(new[] { "Place a trap that stuns the first player to step on it.", "Steadies your aim for eight seconds." },
            Pick((carol, "A"), (bob, "D D")));
        Play(alice, bob, carol);

        // Carol's trap, ready 30 s into the round, goes off under Alice (who steps aside now and then past the crowd).
        Do(carol, "wait 28");
        Use(carol, "P_BoobyTrap(Clone)");
        Do(carol, "key S 2", "wait 2.1");
        for (int i = 0; i < 30 && Lines(Do(alice, "debug BoobyTrapSmoke(Clone)"), "BoobyTrapSmoke(Clone)").Length == 0; i++)
        {
            Do(alice, "aim P_BoobyTrap(Clone)", i % 4 == 3 ? "key A 0.5" : "key W 0.7", "wait 0.8");
        }
        foreach (var game in new[] { alice, bob, carol })
        {
            string seen = Do(game, "debug BoobyTrapSmoke(Clone)", "debug P_BoobyTrap(Clone)");
            Assert.NotEmpty(Lines(seen, "BoobyTrapSmoke(Clone)"));
            Assert.Empty(Lines(seen, "P_BoobyTrap(Clone)"));
        }

        // Through sniper vision the seeker's shot meets only bodies: the hider it hits dies and spectates (Alice may stand
        // in the line of fire to Carol).
        Do(bob, "key X", "mouse 1", "wait 0.5", "aim P_Entity_Player_Hider(Clone) Carol", "mouse 0");
        string watched = "";
        for (int i = 0; i < 100 && watched.Length == 0; i++)
        {
            watched = Spectated(i % 2 == 0 ? carol : alice);
        }
        Assert.NotEmpty(watched);
    }

    [Fact]
    public void TheSeekersEliminationRemovesAQuarterOfTheCrowdAndRechargesNoLongerNextRound() => GameProcess.Attempts(3, TheSeekersEliminationRemovesAQuarterOfTheCrowdAndRechargesNoLongerNextRoundOnce);

    private void TheSeekersEliminationRemovesAQuarterOfTheCrowdAndRechargesNoLongerNextRoundOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        Start(alice, bob);
        Assert.Equal(new[] { "Removes a quarter of the crowd from the stage." }, Pick((bob, "D")));
        Play(alice, bob);

        // The elimination is ready a minute into the round.
        int crowd = Lines(Do(alice, "debug P_Entity_NPC(Clone)"), "P_Entity_NPC(Clone)").Length;
        Do(bob, "wait 56");
        int left = crowd;
        for (int i = 0; i < 15 && left == crowd; i++)
        {
            Do(bob, "key X", "wait 1");
            left = Lines(Do(alice, "debug P_Entity_NPC(Clone)"), "P_Entity_NPC(Clone)").Length;
        }
        Assert.Equal(20, crowd);
        Assert.Equal(15, left);

        // The seeker shoots the hider, which ends the round while the elimination recharges.
        string seen = "";
        for (int i = 0; i < 10 && !seen.Contains("ScoreBarName"); i++)
        {
            seen = Do(bob, "mouse 1 1", "wait 0.3", "aim P_Entity_Player_Hider(Clone)", "mouse 0", "wait 2.5");
        }
        alice.WaitForScreen("X to continue");
        alice.Send("key X");
        bob.WaitForScreen("IntroRoundText: \"Round 2\"");
        Play(alice, bob);
        // The next round's clue still waits its 20 s from the round's start: that recharge no longer counts.
        int time = int.Parse(Regex.Match(Do(bob), "TimerUI: \"(\\d+)s\"").Groups[1].Value);
        Assert.DoesNotContain("Clothes Clue displaying", Do(bob, "wait " + Math.Max(0, time - 165), "key X", "wait 0.2"));
        Assert.Contains("Clothes Clue displaying", Do(bob, "wait 8", "key X", "wait 0.2"));
    }

    /// <summary>The name of the player a spectator watches, after the commands; empty when not spectating.</summary>
    static string Spectated(GameProcess game, params string[] commands)
    {
        return Regex.Match(Do(game, commands), "SpectatingPlayerName: \"(.*)\"").Groups[1].Value;
    }
}
