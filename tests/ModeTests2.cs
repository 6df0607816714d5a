using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The second half of the game modes, each hosted by a player who owns the premium DLC (the
/// tests' PremiumHost) and played by typed commands.
/// </summary>
public class ModeTests2
{
    /// <summary>Host options order: Death Race, Diamond Grab, Kill the King, Assassins, Party, Clout Chasers, Scavengers, Head Hunters, Goose, Vampire.</summary>
    const int Party = 4, Scavengers = 6, HeadHunters = 7, Goose = 8, Vampire = 9;

    /// <summary>Starts the host (who owns the DLC) and the guests, hosts the mode, joins, readies and starts.</summary>
    static List<GameProcess> Match(int mode, string[] options, params string[] names)
    {
        string sessions = GameProcess.NewFolder();
        var games = new List<GameProcess> { new GameProcess(names[0], null, sessions, premium: true) };
        games.AddRange(names.Skip(1).Select(n => new GameProcess(n, null, sessions)));
        var host = games[0];
        host.WaitForScreen("MainPlayButton");
        host.Send("click MainPlayButton", "click PlayHostButton");
        host.Send(Enumerable.Repeat("click ModeRightArrow", mode).ToArray());
        host.Send("click PlayHostPublicButton");
        host.WaitForScreen("StartButton");
        host.Send(options);
        foreach (var guest in games.Skip(1))
        {
            guest.WaitForScreen("MainPlayButton");
            guest.Send("click MainPlayButton", "click PlayFindButton");
            guest.WaitForScreen("JoinButton");
            guest.Send("click JoinButton");
            guest.WaitForScreen("WaitingForHostText");
            guest.Send("click ReadyUpToggle");
        }
        host.WaitForScreen(games.Count + " / 8");
        host.Send("click ReadyUpToggle", "wait 1", "click StartButton");
        return games;
    }

    static readonly string[] LongRound = { "click MatchOptionsButton", "set RoundTimeSlider 300", "click PanelCloseButton" };

    /// <summary>Where the active object of that name is, by the "debug" command.</summary>
    static (float X, float Z) Position(GameProcess game, string name)
    {
        game.Send("debug " + name);
        string seen = game.WaitFor("debug " + name + " active=True");
        string line = seen.Substring(seen.LastIndexOf("debug " + name + " active=True", StringComparison.Ordinal));
        var m = Regex.Match(line, @"at=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
        return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Walks the local hider (found by its mode action) to x, z with the movement keys, along x
    /// and then z. The Scavengers camera is fixed (forward is -x, right is +z); elsewhere the
    /// hider's camera starts facing +z (forward +z, right +x).
    /// </summary>
    static void WalkTo(GameProcess game, string action, float x, float z, float speed = 2.7f, bool fixedCamera = false)
    {
        var (px, pz) = Position(game, action);
        game.Send(Walk(fixedCamera ? "S" : "D", x - px, speed), Walk(fixedCamera ? "D" : "W", z - pz, speed));
    }

    /// <summary>Holds a movement key for as long as walking d takes, and waits until the walk is done.</summary>
    static string Walk(string key, float d, float speed = 2.7f)
    {
        if (d < 0)
        {
            key = key == "D" ? "A" : key == "A" ? "D" : key == "W" ? "S" : "W";
        }
        float s = Math.Abs(d) / speed;
        return string.Format(CultureInfo.InvariantCulture, "key {0} {1:0.00}\nwait {2:0.00}", key, s + 0.05f, s + 0.4f);
    }

    /// <summary>Walks up to a player: level with them four steps away, then straight at them, so it ends facing them.</summary>
    static void WalkUpTo(GameProcess game, string action, GameProcess other, bool fixedCamera = false)
    {
        var (_, z) = Position(game, action);
        var (ox, oz) = Position(other, action);
        float side = z < oz ? -1 : 1;
        WalkTo(game, action, ox, oz + side * 4, 2.7f, fixedCamera);
        game.Send(Walk(fixedCamera ? "D" : "W", -side * 2.6f));
    }

    /// <summary>Looks at every screen at once, for what shows only a moment (a notification card).</summary>
    static void EverySees(List<GameProcess> games, string text)
    {
        Task.WaitAll(games.Select(g => Task.Run(() => g.WaitForScreen(text))).ToArray());
    }

    static int Score(string screen, string name)
    {
        return int.Parse(Regex.Match(screen, "\\\\n" + name + "\"\ntext  ScoreBarScore: \"(-?\\d+)\"").Groups[1].Value);
    }

    static void Quit(List<GameProcess> games)
    {
        foreach (var g in games)
        {
            g.Dispose();
        }
    }

    [Fact]
    public void ScavengersFourFruitTypesWinTheBonusAndEndTheRound() => GameProcess.Attempts(3, ScavengersFourFruitTypesWinTheBonusAndEndTheRoundOnce);

    private void ScavengersFourFruitTypesWinTheBonusAndEndTheRoundOnce()
    {
        var games = Match(Scavengers, LongRound, "Alice", "Bob");
        try
        {
            var (alice, bob) = (games[0], games[1]);
            alice.WaitForScreen("Space to swing");
            // Between the rows of trees to the row's end, then along the first row: an orange, an
            // apple, a banana and a pear (any row holds all four).
            var (x, z) = Position(alice, "ScavengersAction");
            alice.Send(Walk("D", -z), Walk("S", -12 - x), Walk("D", -8), Walk("S", 24));
            // Four fruits of 2, the win bonus of 5 and the survivor's 1; Bob survives with 1.
            string screen = alice.WaitForScreen("\\nBob\"\ntext  ScoreBarScore: \"1\"");
            Assert.Contains("\\nAlice\"\ntext  ScoreBarScore: \"14\"", screen);
            Assert.Contains("ScoreBarScore: \"14\"", bob.WaitForScreen("ContinueText"));
        }
        finally
        {
            Quit(games);
        }
    }

    [Fact]
    public void ScavengersASecondPressDuringASwingMakesNoSecondSwing() => GameProcess.Attempts(3, ScavengersASecondPressDuringASwingMakesNoSecondSwingOnce);

    private void ScavengersASecondPressDuringASwingMakesNoSecondSwingOnce()
    {
        var games = Match(Scavengers, LongRound, "Alice", "Bob");
        try
        {
            // Two presses in one swing leave one cooldown, so the swing is not ready again 2.7 s on.
            var alice = games[0];
            alice.WaitForScreen("Space to swing");
            alice.Send("wait 5", "key Space", "wait 0.1", "key Space", "wait 2.6", "key Space", "wait 0.1", "debug MeleeWeapon", "screen");
            string seen = alice.WaitFor("=== end ===");
            Assert.Contains("debug MeleeWeapon active=False", seen);
            Assert.DoesNotContain("debug MeleeWeapon active=True", seen);
        }
        finally
        {
            Quit(games);
        }
    }

    [Fact]
    public void HeadHuntersHatMakesASheriffWhoScoresLosesItToAHitAndShoots() => GameProcess.Attempts(3, HeadHuntersHatMakesASheriffWhoScoresLosesItToAHitAndShootsOnce);

    private void HeadHuntersHatMakesASheriffWhoScoresLosesItToAHitAndShootsOnce()
    {
        var games = Match(HeadHunters, new[] { "click MatchOptionsButton", "set RoundTimeSlider 200", "click PanelCloseButton" }, "Alice", "Bob", "Carol");
        try
        {
            var names = new[] { "Alice", "Bob", "Carol" };
            // The seeker's screen shows its sniper vision key; the hiders' their swing.
            var hiders = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                string screen = games[i].WaitForScreen("Space");
                if (!screen.Contains("ActionText: \"Space\""))
                {
                    hiders.Add(i);
                }
            }
            Assert.Equal(2, hiders.Count);
            var (first, second) = (games[hiders[0]], games[hiders[1]]);
            var (firstName, secondName) = (names[hiders[0]], names[hiders[1]]);

            // The first hider takes the hat: everyone is told who the sheriff is.
            var (hx, hz) = Position(first, "P_Entity_Item(Clone)");
            WalkTo(first, "HeadHuntersAction", hx, hz);
            EverySees(games, "PlayerNameText: \"" + firstName + "\"");

            // The second hider hits the sheriff and takes the hat (+2); the sheriff falls and
            // comes back ten seconds later somewhere else.
            WalkUpTo(second, "HeadHuntersAction", first);
            second.Send("key Space");
            EverySees(games, "PlayerNameText: \"" + secondName + "\"");
            first.WaitForScreen("RespawnCountdownText");
            // The new sheriff shoots the other hider with the gun (+4).
            second.Send("wait 12", "aim P_Entity_Player_Hider(Clone)", "wait 0.1", "mouse 0");
            first.WaitForScreen("RespawnCountdownText");

            // The round ends on time-up; each sheriff also earned a point every three seconds.
            foreach (var g in games)
            {
                string screen = g.WaitForScreen("ContinueText");
                Assert.True(Score(screen, firstName) > 0, screen);
                Assert.True(Score(screen, secondName) > 6, screen);
            }
        }
        finally
        {
            Quit(games);
        }
    }

    [Fact]
    public void GooseEatsTheBreadAndTheRoundEndsWhenAllAreGeese() => GameProcess.Attempts(3, GooseEatsTheBreadAndTheRoundEndsWhenAllAreGeeseOnce);

    private void GooseEatsTheBreadAndTheRoundEndsWhenAllAreGeeseOnce()
    {
        var games = Match(Goose, LongRound, "Alice", "Bob");
        try
        {
            // The goose is a hider with the goose action; the other player is bread.
            games[0].WaitForScreen("TimerUI");
            games[0].Send("debug GooseAction", "debug BreadAction");
            bool hostIsGoose = games[0].WaitFor("debug BreadAction").Contains("GooseAction active=True");
            var (goose, bread) = hostIsGoose ? (games[0], games[1]) : (games[1], games[0]);
            var (gooseName, breadName) = hostIsGoose ? ("Alice", "Bob") : ("Bob", "Alice");

            goose.Send("wait 5");
            // The bread picks up a coin (+1).
            var (cx, cz) = Position(bread, "P_Entity_Item(Clone)");
            WalkTo(bread, "BreadAction", cx, cz, 8);
            // The goose walks onto the bread and eats it (+4): the bread turns goose and, all being
            // geese, the round ends on every screen.
            var (bx, bz) = Position(bread, "BreadAction");
            WalkTo(goose, "GooseAction", bx, bz, 3.5f);
            goose.WaitForScreen("Click to EAT player");
            goose.Send("mouse 0");
            foreach (var g in games)
            {
                string screen = g.WaitForScreen("ContinueText");
                Assert.Contains("KillerNameText: \"" + gooseName + "\"", screen);
                Assert.Equal(4, Score(screen, gooseName));
                Assert.True(Score(screen, breadName) >= 1, screen);
            }
        }
        finally
        {
            Quit(games);
        }
    }

    [Fact]
    public void VampireBitesAndDrainsToARespawn() => GameProcess.Attempts(3, VampireBitesAndDrainsToARespawnOnce);

    private void VampireBitesAndDrainsToARespawnOnce()
    {
        var games = Match(Vampire, new[] { "click MatchOptionsButton", "set RoundTimeSlider 60", "click PanelCloseButton" }, "Alice", "Bob");
        try
        {
            // The hider's vampire action is on: it offers the bite; its health drains to nothing
            // in ten seconds and it comes back after ten more.
            GameProcess vampire = null;
            while (vampire == null)
            {
                vampire = games.FirstOrDefault(g => g.Screen().Contains("Click to Bite"));
            }
            string name = vampire == games[0] ? "Alice" : "Bob";
            vampire.WaitForScreen("RespawnCountdownText");
            vampire.WaitForScreen("Click to Bite");
            // Each bite on the crowd costs 3 (the survivor's bonus gives 1); a bite may miss.
            for (int i = 0; i < 3; i++)
            {
                vampire.Send("aim P_Entity_NPC(Clone)", "wait 0.1", "mouse 0", "wait 1.5");
            }
            // Back at full health, it drains to nothing again.
            vampire.WaitForScreen("RespawnCountdownText");
            foreach (var g in games)
            {
                string screen = g.WaitForScreen("ContinueText");
                Assert.True(Score(screen, name) <= -2 && (Score(screen, name) - 1) % 3 == 0, screen);
            }
        }
        finally
        {
            Quit(games);
        }
    }

    [Fact]
    public void PartyLastPlacedPicksTheNextModeWhateverItsSuffix() => GameProcess.Attempts(3, PartyLastPlacedPicksTheNextModeWhateverItsSuffixOnce);

    private void PartyLastPlacedPicksTheNextModeWhateverItsSuffixOnce()
    {
        // Two short rounds of Goose and Vampire only: the next round's planned scene always has a
        // four-letter suffix.
        var options = new List<string> { "click MatchOptionsButton", "set RoundTimeSlider 60", "set MaxRoundsSlider 2", "click PanelModesButton" };
        options.AddRange(new[] { "DiamondGrab", "DeathRace", "Assassins", "KillTheKing", "CloutChasers", "Scavengers", "HeadHunters" }.Select(m => "set Party" + m + " off"));
        options.Add("click PanelCloseButton");
        var games = Match(Party, options.ToArray(), "Alice", "Bob");
        var carol = new GameProcess("Carol", null, games[0].SessionsDir);
        try
        {
            string scores = games[0].WaitForScreen("X to continue");
            // Carol joins the running match while the scores show; the pick stays with Alice or Bob.
            carol.WaitForScreen("MainPlayButton");
            carol.Send("click MainPlayButton", "click PlayFindButton");
            carol.WaitForScreen("SessionType: \"STARTED\"");
            carol.Send("click JoinButton", "click JoinStartedConfirm");
            carol.WaitForScreen("WaitingForPlayersText");
            games[0].Send("key X");
            // The last-placed player gets the modes to pick from; the other waits.
            int picker = -1;
            var seen = new string[2];
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (picker < 0 && clock.Elapsed.TotalSeconds < 60)
            {
                seen[0] = games[0].Screen();
                seen[1] = games[1].Screen();
                picker = Array.FindIndex(seen, x => x.Contains("button PickScavengers"));
            }
            Assert.True(picker >= 0, seen[0]);
            games[picker].Send("click PickScavengers");
            Assert.Contains("PickWaitingText", seen[1 - picker].Contains("PickWaitingText") ? seen[1 - picker] : games[1 - picker].Screen());
            var names = new[] { "Alice", "Bob" };
            Assert.True(Score(scores, names[picker]) <= Score(scores, names[1 - picker]), scores);
            // Round 2 is played on the Scavengers stage, whose board lists every player's fruit.
            EverySees(games, "IntroRoundText: \"Round 2\"");
            EverySees(games, "PlayerNameDisplay: \"Alice\"");
        }
        finally
        {
            carol.Dispose();
            Quit(games);
        }
    }
}
