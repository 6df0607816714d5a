using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A match of rounds between two players (Alice hosts, Bob joins), each a game process driven by typed commands.
/// </summary>
public class RoundTests
{
    static void Host(GameProcess host)
    {
        host.WaitForScreen("MainPlayButton");
        host.Send("click MainPlayButton", "click PlayHostButton", "click PlayHostPublicButton");
        host.WaitForScreen("PlayerCountText: \"1 / 8\"");
    }

    static void JoinAndStart(GameProcess host, GameProcess client, int rounds, int seconds)
    {
        JoinAndStart(host, new[] { client }, rounds, seconds);
    }

    static void JoinAndStart(GameProcess host, GameProcess[] clients, int rounds, int seconds)
    {
        foreach (var client in clients)
        {
            client.WaitForScreen("MainPlayButton");
            client.Send("click MainPlayButton", "click PlayFindButton");
            client.WaitForScreen("SessionName: \"Alice\"");
            client.Send("click JoinButton");
            client.WaitForScreen("WaitingForHostText");
            client.Send("click ReadyUpToggle");
        }
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (Regex.Matches(host.Screen(), "ReadyIconText").Count < clients.Length && clock.Elapsed.TotalSeconds < 60)
        {
        }
        host.Send("click ReadyUpToggle", "click MatchOptionsButton", "set MaxRoundsSlider " + rounds,
            "set RoundTimeSlider " + seconds, "click PanelCloseButton", "click StartButton");
    }

    /// <summary>Waits for the round's intro on both; the seeker's intro tells it to watch the crowd.</summary>
    static (GameProcess Seeker, GameProcess Hider) Roles(GameProcess host, GameProcess client, int round)
    {
        var (seeker, hiders) = Roles(round, host, client);
        return (seeker, hiders[0]);
    }

    static (GameProcess Seeker, GameProcess[] Hiders) Roles(int round, params GameProcess[] games)
    {
        var seekers = games.Where(g => g.WaitForScreen("IntroRoundText: \"Round " + round + "\"").Contains("Watch the crowd")).ToArray();
        Assert.Single(seekers);
        return (seekers[0], games.Where(g => g != seekers[0]).ToArray());
    }

    /// <summary>Runs the commands, then returns what was printed up to the end of a screen taken after them.</summary>
    static string Do(GameProcess game, params string[] commands)
    {
        game.Send(commands);
        game.Send("screen");
        return game.WaitFor("=== end ===");
    }

    /// <summary>Waits for the round's timer, then for the countdown that frees the players.</summary>
    static void Play(GameProcess game)
    {
        game.WaitForScreen("TimerUI");
        Do(game, "wait 3");
    }

    static string Name(GameProcess game, GameProcess host)
    {
        return game == host ? "Alice" : "Bob";
    }

    static string Name(GameProcess game, GameProcess[] games)
    {
        return new[] { "Alice", "Bob", "Carol" }[Array.IndexOf(games, game)];
    }

    /// <summary>The hiders' positions in what "debug P_Entity_Player_Hider(Clone)" printed.</summary>
    static float[][] Hiders(string seen)
    {
        return Regex.Matches(seen, @"debug P_Entity_Player_Hider\(Clone\) active=True parent=- at=\((.*), (.*), (.*)\)")
            .Select(m => new[] { float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture) }).ToArray();
    }

    static float Gap(float[][] p)
    {
        return (float)Math.Sqrt(Math.Pow(p[0][0] - p[1][0], 2) + Math.Pow(p[0][1] - p[1][1], 2));
    }

    /// <summary>Waits until the round's timer shows the given seconds or fewer.</summary>
    static void Until(GameProcess game, int seconds)
    {
        int left = int.Parse(Regex.Match(game.Screen(), "TimerUI: \"(\\d+)s\"").Groups[1].Value);
        if (left > seconds)
        {
            Do(game, "wait " + (left - seconds));
        }
    }

    static string[] Positions(string seen, int batch)
    {
        var lines = seen.Split('\n').Where(l => l.StartsWith("debug P_Entity_NPC(Clone)")).ToArray();
        return lines.Skip(batch * lines.Length / 2).Take(lines.Length / 2).ToArray();
    }

    [Fact]
    public void TwoPlayersPlayRoundsUntilTheWinnerScene() => GameProcess.Attempts(3, TwoPlayersPlayRoundsUntilTheWinnerSceneOnce);

    private void TwoPlayersPlayRoundsUntilTheWinnerSceneOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var host = new GameProcess("Alice", null, sessions);
        using var client = new GameProcess("Bob", null, sessions);
        Host(host);
        host.Send("click StartButton");
        host.WaitForScreen("Two players required");
        JoinAndStart(host, client, 3, 30);

        // Round 1: the seeker shoots a bystander, the hider outlives the timer.
        var (seeker, hider) = Roles(host, client, 1);
        Assert.Contains("Walk like the crowd", hider.Screen());
        Play(hider);
        Play(seeker);
        Do(seeker, "mouse 1", "wait 0.5", "aim P_Entity_NPC(Clone)", "mouse 0");
        // The crowd keeps walking, pausing between walks, on both screens, each in the shirt its spawn drew.
        foreach (var game in new[] { host, client })
        {
            game.Send("wait 14", "debug P_Entity_NPC(Clone)", "wait 2", "debug P_Entity_NPC(Clone)", "debug Shirt", "screen");
        }
        foreach (var game in new[] { host, client })
        {
            string seen = game.WaitFor("=== end ===");
            Assert.True(Positions(seen, 0).Length > 0 && !Positions(seen, 0).SequenceEqual(Positions(seen, 1)), seen);
            Assert.True(Regex.Matches(seen, @"debug (Shirt\d+) active=True parent=ShirtTypes").Select(m => m.Groups[1].Value).Distinct().Count() > 1, seen);
        }
        string lost = "ScoreBarName: \"<color=red>-3</color> \\n" + Name(seeker, host) + "\"";
        string bars = host.WaitForScreen("ContinueText: \"X to continue\"");
        Assert.Contains("TimerUI: \"0s\"", bars);
        Assert.Contains(lost, bars);
        Assert.Contains(lost, client.WaitForScreen("Waiting for host to continue..."));
        Assert.Contains("ScoreBarName: \"<color=white>+ 1</color> \\n" + Name(hider, host) + "\"", hider.Screen());

        // Round 2: the seeker shoots the only hider, which ends the round before its time.
        host.Send("key X");
        (seeker, hider) = Roles(host, client, 2);
        Play(hider);
        Play(seeker);
        Do(seeker, "mouse 1", "wait 0.5", "aim P_Entity_Player_Hider(Clone)", "mouse 0");
        bars = seeker.WaitForScreen("ScoreBarName");
        Assert.DoesNotContain("TimerUI: \"0s\"", bars);
        Assert.Contains("ScoreBarName: \"<color=white>+ 6</color> \\n" + Name(seeker, host) + "\"", bars);

        // Round 3 runs out of time and the winner scene follows.
        host.WaitForScreen("X to continue");
        host.Send("key X");
        Roles(host, client, 3);
        host.WaitForScreen("WinnerSpeechText");
        client.WaitForScreen("WinnerSpeechText");
    }

    /// <summary>The Tab scoreboard's row for a player: its points and state.</summary>
    static string Row(GameProcess game, string name)
    {
        string board = Do(game, "wait 0.2", "key Tab 0.2", "wait 0.1");
        var row = Regex.Match(board, "PlayerName: \"" + name + "\"\ntext  PlayerScore: \"(.*)\"\ntext  PlayerState: \"(.*)\"");
        return row.Success ? row.Groups[1].Value + " " + row.Groups[2].Value : board;
    }

    [Fact]
    public void TheSeekerScopesShootsAndRunsOutOfAmmo() => GameProcess.Attempts(3, TheSeekerScopesShootsAndRunsOutOfAmmoOnce);

    private void TheSeekerScopesShootsAndRunsOutOfAmmoOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var host = new GameProcess("Alice", null, sessions);
        using var client = new GameProcess("Bob", null, sessions);
        Host(host);
        JoinAndStart(host, client, 2, 120);
        var (seeker, hider) = Roles(host, client, 1);
        string s = Name(seeker, host), h = Name(hider, host);
        Play(hider);
        Play(seeker);

        Assert.Contains("Zoom in to shoot", Do(seeker, "aim P_Entity_NPC(Clone)", "mouse 0"));
        Do(seeker, "mouse 1", "wait 0.5", "aim P_Entity_NPC(Clone)", "mouse 0", "wait 0.5");
        Assert.Equal("-3pts <color=grey>SEEKER", Row(seeker, s));

        // Shots into the sky use up the ammo; then a bystander in the sights costs nothing until a shot recharges.
        Do(seeker, "aim CameraStartPoint", "mouse 0", "wait 0.1", "mouse 0", "wait 0.1", "mouse 0", "wait 0.1", "mouse 0",
            "wait 0.1", "mouse 0", "wait 0.1", "mouse 0", "wait 0.1", "aim P_Entity_NPC(Clone)", "mouse 0", "wait 0.5");
        Assert.Equal("-3pts <color=grey>SEEKER", Row(seeker, s));
        Do(seeker, "wait 3", "aim P_Entity_NPC(Clone)", "mouse 0", "wait 0.5");
        Assert.Equal("-6pts <color=grey>SEEKER", Row(seeker, s));
        Assert.Equal("0pts ALIVE", Row(hider, h));

        // Shooting the hider gains the seeker points; the hider dies on both screens.
        Do(seeker, "aim P_Entity_Player_Hider(Clone)", "mouse 0");
        seeker.WaitForScreen("ScoreBarName");
        foreach (var game in new[] { seeker, hider })
        {
            Assert.Equal("0pts <color=grey>SEEKER", Row(game, s));
            string row = Row(game, h);
            Assert.True(row == "0pts <color=red>DEAD", row);
            Assert.Contains("debug PlayerModel active=False", Do(game, "debug PlayerModel"));
        }
    }

    [Fact]
    public void HidersMoveFreezeTeleportSpectateAndSurvive() => GameProcess.Attempts(3, HidersMoveFreezeTeleportSpectateAndSurviveOnce);

    private void HidersMoveFreezeTeleportSpectateAndSurviveOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        using var carol = new GameProcess("Carol", null, sessions);
        var all = new[] { alice, bob, carol };
        Host(alice);
        JoinAndStart(alice, new[] { bob, carol }, 2, 120);
        var (seeker, hiders) = Roles(1, all);
        var (first, second) = (hiders[0], hiders[1]);
        Assert.Contains("Freezes the hiders around you.", Do(first, "key D", "wait 0.1", "key D", "wait 0.1"));
        Assert.Contains("Teleport to a random spot on the stage.", Do(second, "key D", "wait 0.1"));
        foreach (var game in all)
        {
            Play(game);
        }

        // The first hider walks with the movement keys up to the second.
        var start = Hiders(Do(first, "debug P_Entity_Player_Hider(Clone)"));
        var now = start;
        for (int i = 0; i < 40 && (i == 0 || Gap(now) > 3); i++)
        {
            now = Hiders(Do(first, "aim P_Entity_Player_Hider(Clone)", "key W 0.4", "wait 0.5", "debug P_Entity_Player_Hider(Clone)"));
        }
        Assert.True(Gap(now) <= 3 && now[0][0] + now[1][0] != start[0][0] + start[1][0], Gap(now) + " apart");

        // Freeze zone: the second hider, within 5 m, cannot move for 5 s.
        Until(first, 94);
        Do(first, "key X");
        string frozen = Do(second, "wait 0.5", "debug P_Entity_Player_Hider(Clone)", "key W 1", "wait 1.2", "debug P_Entity_Player_Hider(Clone)");
        Assert.Equal(Hiders(frozen).Take(2).SelectMany(p => p), Hiders(frozen).Skip(2).SelectMany(p => p));
        string thawed = Do(second, "wait 4", "debug P_Entity_Player_Hider(Clone)", "key W 1", "wait 1.2", "debug P_Entity_Player_Hider(Clone)");
        Assert.NotEqual(Hiders(thawed).Take(2).SelectMany(p => p), Hiders(thawed).Skip(2).SelectMany(p => p));

        // Teleport moves the second hider at least 10 m, on every screen.
        string jump = Do(second, "debug P_Entity_Player_Hider(Clone)", "key X", "wait 0.5", "debug P_Entity_Player_Hider(Clone)");
        var moved = Hiders(jump);
        Assert.True(Enumerable.Range(0, 2).Any(i => Gap(new[] { moved[i], moved[i + 2] }) >= 10), jump);
        string landed = jump.Split('\n').Where(l => l.StartsWith("debug P_Entity_Player_Hider")).Last();
        Assert.Contains(landed, Do(seeker, "wait 0.5", "debug P_Entity_Player_Hider(Clone)"));

        // A shot hider spectates the living players, the seeker included, and cycles through them.
        Do(seeker, "mouse 1", "wait 0.3", "aim P_Entity_Player_Hider(Clone) " + Name(first, all), "mouse 0");
        string watching = Regex.Match(first.WaitForScreen("SpectatingPlayerName"), "SpectatingPlayerName: \"(.*)\"").Groups[1].Value;
        string next = Regex.Match(Do(first, "key D", "wait 0.3"), "SpectatingPlayerName: \"(.*)\"").Groups[1].Value;
        Assert.Equal(new[] { Name(second, all), Name(seeker, all) }.OrderBy(n => n), new[] { watching, next }.OrderBy(n => n));

        // At time up the surviving hider gets the survivor bonus.
        string bars = second.WaitForScreen("RoundNumberDisplay");
        Assert.Contains("ScoreBarName: \"<color=white>+ 1</color> \\n" + Name(second, all) + "\"", bars);
        Assert.Contains("ScoreBarName: \"<color=white>+ 0</color> \\n" + Name(first, all) + "\"", bars);
    }

    /// <summary>Has each game take a screen every 0.2 game seconds for 30 seconds (notices show only briefly).</summary>
    static void Watch(params GameProcess[] games)
    {
        foreach (var game in games)
        {
            game.Send(Enumerable.Repeat(new[] { "screen", "wait 0.2" }, 150).SelectMany(c => c).Append("debug PlayerConnectDisplay").ToArray());
        }
    }

    /// <summary>Waits for a watched screen to show the text, then for the watching to end.</summary>
    static void Seen(GameProcess game, string text)
    {
        game.WaitFor(text);
        game.WaitFor("debug PlayerConnectDisplay");
    }

    [Fact]
    public void TheMatchHudShowsOptionsScoresChatNoticesAndCards() => GameProcess.Attempts(3, TheMatchHudShowsOptionsScoresChatNoticesAndCardsOnce);

    private void TheMatchHudShowsOptionsScoresChatNoticesAndCardsOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        using var carol = new GameProcess("Carol", null, sessions);
        Host(alice);
        JoinAndStart(alice, bob, 2, 300);
        var (seeker, hider) = Roles(alice, bob, 1);
        Play(hider);
        Play(seeker);

        Assert.Contains("button QuitMatchButton", Do(bob, "key Escape", "wait 0.2"));
        Assert.DoesNotContain("QuitMatchButton", Do(bob, "key Escape", "wait 0.2"));
        foreach (var game in new[] { alice, bob })
        {
            string board = Do(game, "key Tab 0.2", "wait 0.1");
            Assert.Contains("PlayerName: \"Alice\"", board);
            Assert.Contains("PlayerName: \"Bob\"", board);
            Assert.DoesNotContain("KickButton", board);
        }

        // Chat from a player reaches every player, a harmless word holding a listed fragment too.
        string sent = Do(bob, "key Return", "wait 0.1", "type InGameChatInputField hello all, mustard", "key Return", "wait 0.2");
        Assert.True(Regex.IsMatch(sent, "MessageText: \"Bob \\(\\w+\\) : hello all, mustard\""), sent);
        string got = Do(alice, "wait 0.5");
        Assert.True(Regex.IsMatch(got, "MessageText: \"Bob \\(\\w+\\) : hello all, mustard\""), got);

        // A player joining the running match and leaving it is announced.
        carol.WaitForScreen("MainPlayButton");
        carol.Send("click MainPlayButton", "click PlayFindButton");
        carol.WaitForScreen("SessionType: \"STARTED\"");
        carol.Send("click JoinButton", "click JoinStartedConfirm");
        Watch(alice, bob);
        Seen(alice, "PlayerConnectDisplay: \"Carol has joined the game!\"");
        Seen(bob, "PlayerConnectDisplay: \"Carol has joined the game!\"");
        carol.WaitForScreen("SpectatingPlayerName");
        carol.Send("key Escape", "wait 0.2", "click QuitMatchButton");
        Watch(alice);
        Seen(alice, "PlayerConnectDisplay: \"<color=red>Carol has left the game\"");

        // The seeker's kill shows a card with the hider's name on the host's screen.
        Do(seeker, "mouse 1", "wait 0.3", "aim P_Entity_Player_Hider(Clone)", "mouse 0");
        alice.WaitForScreen("PlayerNameText: \"" + Name(hider, alice) + "\"");
    }
}
