/*
 * Plays one round of each game mode across several game processes that share a new sessions
 * folder. Start sets up the room and returns once play is under way. The helpers then move a hider
 * toward objects (WalkUntil), read scores off the Tab scoreboard (Scoreboard, Score, WaitForScore)
 * and shoot as seeker (ShootUntil). The processes made by Start are not in using statements, so
 * every test disposes all of them in a finally block through Quit. The score patterns rely on a
 * row printing PlayerName, then PlayerScore, then PlayerState.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Game modes, first half: each test hosts one round of a mode and plays it through the typed commands.
/// </summary>
public class ModeTests1
{
    /// <summary>
    /// The first player hosts (premium unless the mode is free) the mode reached by that many presses of
    /// the host panel's arrow from Death Race; the others join and ready up; the host is the seeker and
    /// sets the given extra options.
    /// Returns once every player sees the round timer.
    /// </summary>
    static GameProcess[] Start(int arrows, int rounds, int roundTime, bool premium, string[] options, params string[] names)
    {
        string sessions = GameProcess.NewFolder();
        // Only the first player, the host, can be premium. Guests always start as plain players.
        var players = names.Select((n, i) => new GameProcess(n, null, sessions, premium && i == 0)).ToArray();
        var host = players[0];
        host.WaitForScreen("MainPlayButton");
        host.Send("click MainPlayButton", "click PlayHostButton");
        // Enumerable.Repeat sends the arrow click that many times in one Send. Zero clicks leaves
        // the host on Death Race.
        host.Send(Enumerable.Repeat("click ModeRightArrow", arrows).ToArray());
        host.Send("click PlayHostPublicButton");
        host.WaitForScreen("PlayerCountText: \"1 / 8\"");
        for (int i = 1; i < players.Length; i++)
        {
            players[i].WaitForScreen("MainPlayButton");
            players[i].Send("click MainPlayButton", "click QuickMatchButton");
            // The count includes the host. Guests quick match one at a time, and each waits for
            // its own count, e.g. the third name waits for 3 / 8, before the next one joins.
            players[i].WaitForScreen("PlayerCountText: \"" + (i + 1) + " / 8\"");
            players[i].Send("click ReadyUpToggle");
        }
        // SeekerPlayer1 makes the host the seeker. The caller's options are then sent while the
        // Extra tab is open.
        host.Send("click MatchOptionsButton", "set MaxRoundsSlider " + rounds, "set RoundTimeSlider " + roundTime, "click PanelExtraButton", "click SeekerPlayer1");
        host.Send(options);
        // The host readies last and waits a game second before starting. Start returns only when
        // every player shows the round timer.
        host.Send("click PanelCloseButton", "click ReadyUpToggle", "wait 1", "click StartButton");
        foreach (var p in players)
        {
            p.WaitForScreen("TimerUI");
        }
        return players;
    }

    /// <summary>Walks toward the nearest object of that name, a short step at a time, until the screen matches the pattern.</summary>
    static string WalkUntil(GameProcess hider, string target, string pattern, params string[] eachStep)
    {
        // Each of the up to 80 steps re-aims at the nearest target before walking 0.4 game
        // seconds, so a moving target is followed. The caller's eachStep commands, such as
        // pressing Space or showing the scoreboard, run before each check.
        for (int i = 0; i < 80; i++)
        {
            hider.Send("aim " + target, "key W 0.4", "wait 0.4");
            hider.Send(eachStep);
            string screen = hider.Screen();
            if (Regex.IsMatch(screen, pattern))
            {
                return screen;
            }
        }
        // The message carries a newly read screen, taken after the last step.
        throw new TimeoutException("\"" + pattern + "\" not seen on the way to " + target + "; the screen:\n" + hider.Screen());
    }

    static string Scoreboard(GameProcess game)
    {
        // Tab is held 0.3 game seconds, then 0.1 more passes before the screen is read.
        game.Send("key Tab 0.3", "wait 0.1");
        return game.Screen();
    }

    static int Score(GameProcess game, string name)
    {
        // The pattern takes the score on the line after the named player's row, negative values
        // included. If the row is missing, Groups[1].Value is empty and int.Parse throws.
        return int.Parse(Regex.Match(Scoreboard(game), "PlayerName: \"" + name + "\"\\s+text  PlayerScore: \"(-?\\d+)pts\"").Groups[1].Value);
    }

    /// <summary>Looks at the scoreboard until the player's score arrives there.</summary>
    static void WaitForScore(GameProcess game, string name, int expected)
    {
        // int.MinValue makes the loop run at least once. At most 20 scoreboard reads are made,
        // stopping at the first match.
        int score = int.MinValue;
        for (int i = 0; i < 20 && score != expected; i++)
        {
            score = Score(game, name);
        }
        Assert.Equal(expected, score);
    }

    static void Quit(GameProcess[] players)
    {
        foreach (var p in players)
        {
            p.Dispose();
        }
    }

    [Fact]
    public void D1_DiamondGrab_AHiderGrabsADiamondAndTheRoundEndsOnTime() => GameProcess.Attempts(3, D1_DiamondGrab_AHiderGrabsADiamondAndTheRoundEndsOnTimeOnce);

    private void D1_DiamondGrab_AHiderGrabsADiamondAndTheRoundEndsOnTimeOnce()
    {
        // One arrow press, one round of 60 seconds, free host. Bob picks up one item for +3, shown
        // on both screens, and the round ends with the timer at 0s.
        var players = Start(1, 1, 60, false, new string[0], "Alice", "Bob");
        var (seeker, hider) = (players[0], players[1]);
        try
        {
            WalkUntil(hider, "P_Entity_Item(Clone)", "to pickup");
            hider.Send("key Space");
            Assert.Contains("PointsGainedText: \"+3\"", hider.WaitForScreen("PlayerNameText: \"Bob\""));
            Assert.Contains("PointsGainedText: \"+3\"", seeker.WaitForScreen("PlayerNameText: \"Bob\""));
            WaitForScore(seeker, "Bob", 3);
            Assert.Contains("TimerUI: \"0s\"", seeker.WaitForScreen("FinishDisplay: \"FINISH!\""));
        }
        finally
        {
            Quit(players);
        }
    }

    [Fact]
    public void D2_DeathRace_PlacesScoreTenAndSevenAndASecondRoundRuns() => GameProcess.Attempts(3, D2_DeathRace_PlacesScoreTenAndSevenAndASecondRoundRunsOnce);

    private void D2_DeathRace_PlacesScoreTenAndSevenAndASecondRoundRunsOnce()
    {
        // Zero arrows, two rounds, premium host, three players. The second round's win adds 10 to
        // Carol's 7 from the first round, giving 17.
        var players = Start(0, 2, 120, true, new string[0], "Alice", "Bob", "Carol");
        var (seeker, bob, carol) = (players[0], players[1], players[2]);
        try
        {
            Assert.Contains("ActionPromptText: \"1st\"", WalkUntil(bob, "FinishLine", "ActionPromptText: \"1st\""));
            Assert.Contains("PointsGainedText: \"+10\"", carol.WaitForScreen("PlayerNameText: \"Bob\""));
            Assert.Contains("ActionPromptText: \"2nd\"", WalkUntil(carol, "FinishLine", "ActionPromptText: \"2nd\""));
            string scores = seeker.WaitForScreen("ContinueText: \"X to continue\"");
            Assert.Contains("ScoreBarName: \"<color=white>+ 10</color> \\nBob\"", scores);
            Assert.Contains("ScoreBarName: \"<color=white>+ 7</color> \\nCarol\"", scores);

            // X on the seeker's score screen starts the next round, which is seen when Carol's
            // dash prompt returns.
            seeker.Send("key X");
            carol.WaitForScreen("ActionPromptText: \"Hold Space to Dash\"");
            WalkUntil(carol, "FinishLine", "ActionPromptText: \"1st\"");
            WaitForScore(seeker, "Carol", 17);
        }
        finally
        {
            Quit(players);
        }
    }

    /// <summary>The seeker scopes and shoots at the named hider until that hider's scoreboard row reads the state.</summary>
    static void ShootUntil(GameProcess seeker, GameProcess hider, string name, string state)
    {
        // Up to six attempts: scope by holding the right button a second, aim at the named hider,
        // fire, then wait 2.5 game seconds. Success is judged by the state column of the hider's
        // own scoreboard row.
        for (int i = 0; i < 6; i++)
        {
            seeker.Send("mouse 1 1", "wait 0.3", "aim P_Entity_Player_Hider(Clone) " + name, "mouse 0", "wait 2.5");
            seeker.Screen();
            if (Regex.IsMatch(Scoreboard(hider), "PlayerName: \"" + name + "\"\\s+text  PlayerScore: \"\\d+pts\"\\s+text  PlayerState: \"" + state))
            {
                return;
            }
        }
        throw new TimeoutException(name + " never " + state);
    }

    [Fact]
    public void D3_KillTheKing_StabANobleDownJailBreakAndTheSeekerWinsOnTime() => GameProcess.Attempts(3, D3_KillTheKing_StabANobleDownJailBreakAndTheSeekerWinsOnTimeOnce);

    private void D3_KillTheKing_StabANobleDownJailBreakAndTheSeekerWinsOnTimeOnce()
    {
        var players = Start(2, 2, 150, true, new string[0], "Alice", "Bob", "Carol");
        var (seeker, bob, carol) = (players[0], players[1], players[2]);
        try
        {
            // The host's screen shows an NPC limit of ten.
            Assert.Contains("MaxNPCsDisplay: \"/10\"", seeker.Screen());
            // Bob stabs a noble with Space at each step. The first hits bring its HP down to 2,
            // and further ones bring its health to 0, which the seeker sees too.
            WalkUntil(bob, "P_Entity_Noble(Clone)", "HpNumberDisplay: \"2\"", "key Space");
            Assert.Contains("PlayerNameText: \"Bob\"", seeker.WaitForScreen("HpNumberDisplay: \"2\""));
            WalkUntil(bob, "P_Entity_Noble(Clone)", "HealthDisplay: \"0\"", "key Space");
            seeker.WaitForScreen("HealthDisplay: \"0\"");

            ShootUntil(seeker, carol, "Carol", "<color=red>DEAD");
            WalkUntil(bob, "Jail", "to open jail");
            bob.Send("key Space");
            // Once the jail opens, Carol walks out for two game seconds, and her row reads alive
            // again with 0 points.
            carol.Send("wait 1", "aim JailExit", "key W 2", "wait 2");
            Assert.Matches("PlayerName: \"Carol\"\\s+text  PlayerScore: \"0pts\"\\s+text  PlayerState: \"ALIVE\"", Scoreboard(carol));

            // The score is read just before the round ends on time. The end screen must show it
            // plus 10 for the seeker.
            int before = Score(seeker, "Alice");
            string scores = seeker.WaitForScreen("ContinueText: \"X to continue\"", 60);
            Assert.Contains("ScoreBarName: \"<color=white>+ " + (before + 10) + "</color> \\nAlice\"", scores);
        }
        finally
        {
            Quit(players);
        }
    }

    [Fact]
    public void D4_Assassins_ADaggerKillScoresTheVictimRespawnsCoinsAndBystanders() => GameProcess.Attempts(3, D4_Assassins_ADaggerKillScoresTheVictimRespawnsCoinsAndBystandersOnce);

    private void D4_Assassins_ADaggerKillScoresTheVictimRespawnsCoinsAndBystandersOnce()
    {
        var players = Start(3, 1, 300, true, new string[0], "Alice", "Bob");
        var (alice, bob) = (players[0], players[1]);
        try
        {
            // No one's row says SEEKER in this mode, even though Start still clicks SeekerPlayer1.
            Assert.DoesNotContain("SEEKER", Scoreboard(alice));
            string seen = null;
            int before = 0;
            // Up to six throws at Bob, each aimed twice a tenth of a second apart. The loop stops
            // at the first screen where Bob sees Alice named as his killer.
            for (int i = 0; i < 6 && seen == null; i++)
            {
                // The dagger is ready 10 s after the last throw.
                alice.Send("wait 10");
                before = Score(alice, "Alice");
                alice.Send("aim P_Entity_Player_Hider(Clone)", "wait 0.1", "aim P_Entity_Player_Hider(Clone)", "mouse 0", "wait 0.5");
                alice.Screen();
                bob.Send("wait 0.3");
                string screen = bob.Screen();
                seen = screen.Contains("KillerNameText: \"Alice\"") ? screen : null;
            }
            Assert.Contains("PlayerNameText: \"Bob\"", seen);
            Assert.Contains("PointsGainedText: \"+4\"", seen);
            // A coin that lands at her feet meanwhile adds one more.
            Assert.InRange(Score(alice, "Alice") - before, 4, 5);
            // Bob's respawn countdown is gone after 10 game seconds.
            bob.WaitForScreen("RespawnCountdownText");
            bob.Send("wait 10");
            Assert.DoesNotContain("RespawnCountdownText", bob.Screen());

            // Bob walks to items until his score rises above zero, so he has points to lose.
            WalkUntil(bob, "P_Entity_Item(Clone)", "PlayerName: \"Bob\"\\ntext  PlayerScore: \"[1-9]\\d*pts\"", "key Tab 0.3", "wait 0.1");
            int bobBefore = 0, bobAfter = 0;
            // bobAfter >= bobBefore holds for the starting zeros, so at least one throw at a
            // bystander is made. Throws repeat until one lowers his score, which must drop by
            // exactly 3.
            for (int i = 0; i < 6 && bobAfter >= bobBefore; i++)
            {
                bob.Send("wait 10");
                bobBefore = Score(bob, "Bob");
                bob.Send("aim P_Entity_NPC_Assassins(Clone)", "wait 0.1", "aim P_Entity_NPC_Assassins(Clone)", "mouse 0", "wait 0.5");
                bobAfter = Score(bob, "Bob");
            }
            Assert.Equal(bobBefore - 3, bobAfter);

            // A throw just as the dagger comes ready still leaves a full wait for the next one.
            bob.Send("wait 10", "mouse 0", "wait 3.35", "mouse 0", "wait 2.4");
            Assert.DoesNotContain("Click to Throw Dagger", bob.Screen());
        }
        finally
        {
            Quit(players);
        }
    }

    [Fact]
    public void D5_CloutChasers_AHiderInACelebritysRingScoresAndTheSeekerHunts() => GameProcess.Attempts(3, D5_CloutChasers_AHiderInACelebritysRingScoresAndTheSeekerHuntsOnce);

    private void D5_CloutChasers_AHiderInACelebritysRingScoresAndTheSeekerHuntsOnce()
    {
        var players = Start(5, 1, 300, true, new string[0], "Alice", "Bob");
        var (seeker, bob) = (players[0], players[1]);
        try
        {
            // Bob scores just by staying near the ring. Walking on until his name appears shows
            // the points he gained, which the seeker also sees.
            WalkUntil(bob, "OuterRing", "PlayerName: \"Bob\"\\ntext  PlayerScore: \"[1-9]\\d*pts\"", "key Tab 0.3", "wait 0.1");
            WalkUntil(bob, "OuterRing", "PlayerNameText: \"Bob\"");
            seeker.WaitForScreen("PlayerNameText: \"Bob\"");

            string screen = "";
            // Up to six shots at Bob. The loop stops as soon as the seeker's screen shows FINISH,
            // which is then asserted.
            for (int i = 0; i < 6 && !screen.Contains("FINISH!"); i++)
            {
                seeker.Send("mouse 1 1", "wait 0.3", "aim P_Entity_Player_Hider(Clone) Bob", "mouse 0", "wait 2.5");
                screen = seeker.Screen();
            }
            Assert.Contains("FinishDisplay: \"FINISH!\"", screen);
        }
        finally
        {
            Quit(players);
        }
    }
}
