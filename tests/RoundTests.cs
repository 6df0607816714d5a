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
        client.WaitForScreen("MainPlayButton");
        client.Send("click MainPlayButton", "click PlayFindButton");
        client.WaitForScreen("SessionName: \"Alice\"");
        client.Send("click JoinButton");
        client.WaitForScreen("WaitingForHostText");
        client.Send("click ReadyUpToggle");
        host.WaitForScreen("ReadyIconText");
        host.Send("click ReadyUpToggle", "click MatchOptionsButton", "set MaxRoundsSlider " + rounds,
            "set RoundTimeSlider " + seconds, "click PanelCloseButton", "click StartButton");
    }

    /// <summary>Waits for the round's intro on both; the seeker's intro tells it to watch the crowd.</summary>
    static (GameProcess Seeker, GameProcess Hider) Roles(GameProcess host, GameProcess client, int round)
    {
        string onHost = host.WaitForScreen("IntroRoundText: \"Round " + round + "\"");
        string onClient = client.WaitForScreen("IntroRoundText: \"Round " + round + "\"");
        Assert.NotEqual(onHost.Contains("Watch the crowd"), onClient.Contains("Watch the crowd"));
        return onHost.Contains("Watch the crowd") ? (host, client) : (client, host);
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

    static string[] Positions(string seen, int batch)
    {
        var lines = seen.Split('\n').Where(l => l.StartsWith("debug P_Entity_NPC(Clone)")).ToArray();
        return lines.Skip(batch * lines.Length / 2).Take(lines.Length / 2).ToArray();
    }

    [Fact]
    public void TwoPlayersPlayRoundsUntilTheWinnerScene()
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
        // The crowd keeps walking, pausing between walks, on both screens.
        foreach (var game in new[] { host, client })
        {
            game.Send("wait 14", "debug P_Entity_NPC(Clone)", "wait 2", "debug P_Entity_NPC(Clone)", "screen");
        }
        foreach (var game in new[] { host, client })
        {
            string seen = game.WaitFor("=== end ===");
            Assert.True(Positions(seen, 0).Length > 0 && !Positions(seen, 0).SequenceEqual(Positions(seen, 1)), seen);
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
    public void TheSeekerScopesShootsAndRunsOutOfAmmo()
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
}
