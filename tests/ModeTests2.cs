using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The second half of the game modes, each hosted by a premium player (the DLC licence is the
/// test's own) and played by typed commands.
/// </summary>
public class ModeTests2
{
    /// <summary>Host options order: Death Race, Diamond Grab, Kill the King, Assassins, Party, Clout Chasers, Scavengers, Head Hunters, Goose, Vampire.</summary>
    const int Party = 4, Scavengers = 6, HeadHunters = 7, Goose = 8, Vampire = 9;

    /// <summary>Starts the host (who owns the DLC) and the guests, hosts the mode, joins, readies and starts.</summary>
    static List<GameProcess> Match(int mode, string[] options, params string[] names)
    {
        string sessions = GameProcess.NewFolder();
        string dir = GameProcess.NewFolder();
        ulong id = 76561190000000000UL + (ulong)names[0].Length * 1000 + names[0][0];
        Directory.CreateDirectory(Path.Combine(dir, "steam"));
        File.WriteAllText(Path.Combine(dir, "steam", id + "_dlc.txt"), "");
        var games = new List<GameProcess> { new GameProcess(names[0], dir, sessions) };
        games.AddRange(names.Skip(1).Select(n => new GameProcess(n, null, sessions)));
        var host = games[0];
        host.WaitForScreen("MainPlayButton");
        host.Send("click MainPlayButton", "click PlayHostButton");
        host.Send(Enumerable.Repeat("click ModeRightArrow", mode).ToArray());
        host.Send("click PlayHostPublicButton");
        host.Send(options);
        host.WaitForScreen("StartButton");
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
        string line = game.WaitFor("debug " + name + " active=True");
        var m = Regex.Match(line, @"pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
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
        void Hold(string key, float d)
        {
            float s = Math.Abs(d) / speed;
            game.Send(string.Format(CultureInfo.InvariantCulture, "key {0} {1:0.00}", key, s + 0.05f),
                string.Format(CultureInfo.InvariantCulture, "wait {0:0.00}", s + 0.4f));
        }
        if (Math.Abs(x - px) > 0.1f)
        {
            Hold(fixedCamera ? (x > px ? "S" : "W") : (x > px ? "D" : "A"), x - px);
        }
        if (Math.Abs(z - pz) > 0.1f)
        {
            Hold(fixedCamera ? (z > pz ? "D" : "A") : (z > pz ? "W" : "S"), z - pz);
        }
    }

    /// <summary>Walks up to a player, stopping short on the side it comes from, so it ends facing them.</summary>
    static void WalkUpTo(GameProcess game, string action, GameProcess other, bool fixedCamera = false)
    {
        var (_, z) = Position(game, action);
        var (ox, oz) = Position(other, action);
        WalkTo(game, action, ox, z < oz ? oz - 1.4f : oz + 1.4f, 2.7f, fixedCamera);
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
    public void ScavengersFourFruitTypesWinTheBonusAndEndTheRound()
    {
        var games = Match(Scavengers, LongRound, "Alice", "Bob");
        try
        {
            var (alice, bob) = (games[0], games[1]);
            alice.WaitForScreen("Space to swing");
            // The stage's first row of trees holds an orange, an apple, a banana and a pear.
            WalkTo(alice, "ScavengersAction", -12, -8, 2.7f, true);
            WalkTo(alice, "ScavengersAction", 12, -8, 2.7f, true);
            // Four fruits of 2, the win bonus of 5 and the survivor's 1; Bob survives with 1.
            string screen = alice.WaitForScreen("ContinueText");
            Assert.Contains("\\nAlice\"\ntext  ScoreBarScore: \"14\"", screen);
            Assert.Contains("\\nBob\"\ntext  ScoreBarScore: \"1\"", screen);
            Assert.Contains("ScoreBarScore: \"14\"", bob.WaitForScreen("ContinueText"));
        }
        finally
        {
            Quit(games);
        }
    }

    [Fact]
    public void HeadHuntersHatMakesASheriffWhoScoresShootsAndLosesItToAHit()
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
            foreach (var g in games)
            {
                g.WaitForScreen("PlayerNameText: \"" + firstName + "\"");
            }

            // The second comes within range in front of the sheriff, who shoots them (+4).
            var (sx, sz) = Position(first, "HeadHuntersAction");
            WalkTo(second, "HeadHuntersAction", sx, sz + 6);
            second.Send("wait 1");
            Position(second, "HeadHuntersAction");
            first.Send("aim " + secondName, "wait 0.1", "mouse 0");
            second.WaitForScreen("RespawnCountdownText");
            // Back after ten seconds, the second hider hits the sheriff and takes the hat (+2).
            second.Send("wait 10");
            WalkUpTo(second, "HeadHuntersAction", first);
            second.Send("key Space");
            foreach (var g in games)
            {
                g.WaitForScreen("PlayerNameText: \"" + secondName + "\"");
            }

            // The round ends on time-up; each sheriff also earned a point every three seconds.
            foreach (var g in games)
            {
                string screen = g.WaitForScreen("ContinueText");
                Assert.True(Score(screen, firstName) > 4, screen);
                Assert.True(Score(screen, secondName) > 2, screen);
            }
        }
        finally
        {
            Quit(games);
        }
    }
}
