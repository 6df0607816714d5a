/*
 * Drives two GameProcess instances, Alice as host and Bob as guest, through a one-round public
 * match and checks what happens at its end: the award ceremony, the winner scene, the lobby XP bar
 * and the progress written to each save. Match builds the shared setup, finds out which player
 * became seeker by reading both screens, and has that player shoot the hider. SkipCeremony and
 * Continue then advance the game with the host's X key. Screens are plain text in which widgets
 * appear as name: "value", read by Value and Values. SaveWith and Saved edit and read integer
 * entries of a player's save.json, so some tests prepare a save before the match and inspect it
 * after the processes are disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EndMatchTests
{
    const string NoWinner = "No one wins. How sad.";

    /// <summary>
    /// Alice hosts a public game of one 30 s round, Bob joins; the seeker shoots the hider once and the
    /// round runs out. Returns when both see the award ceremony.
    /// </summary>
    sealed class Match : IDisposable
    {
        /// <summary>
        /// Seeker and Hider are the same objects as Host or Guest, assigned once the round has
        /// started, so Dispose only needs to close Host and Guest.
        /// </summary>
        public GameProcess Host, Guest, Seeker, Hider;
        public string SeekerName, HiderName;

        public Match(string hostDir = null, string guestDir = null)
        {
            // Both processes share one new sessions folder; only the data folders (hostDir,
            // guestDir, possibly null) differ per player.
            string sessions = GameProcess.NewFolder();
            Host = new GameProcess("Alice", hostDir, sessions);
            Guest = new GameProcess("Bob", guestDir, sessions);
            Host.WaitForScreen("MainPlayButton");
            Host.Send("click MainPlayButton", "click PlayHostButton", "click PlayHostPublicButton");
            Host.WaitForScreen("RoomCodeText: \"PUBLIC\"");
            // One round of 30 s, so the match ends after a single round.
            Host.Send("click MatchOptionsButton", "set MaxRoundsSlider 1", "set RoundTimeSlider 30", "click PanelCloseButton");
            Guest.WaitForScreen("MainPlayButton");
            Guest.Send("click MainPlayButton", "click QuickMatchButton");
            Guest.WaitForScreen("WaitingForHostText");
            // Seeing 2 / 8 on the host confirms the guest has joined before anyone readies up.
            Host.WaitForScreen("2 / 8");
            Guest.Send("click ReadyUpToggle");
            Host.Send("click ReadyUpToggle", "wait 1", "click StartButton");

            // Polls both screens up to 200 times for the seeker's prompt. If neither screen ever
            // shows it, Seeker stays null and the assert below fails the setup.
            for (int i = 0; i < 200 && Seeker == null; i++)
            {
                Seeker = Host.Screen().Contains("Shoot a hider") ? Host : Guest.Screen().Contains("Shoot a hider") ? Guest : null;
            }
            Assert.NotNull(Seeker);
            Hider = Seeker == Host ? Guest : Host;
            SeekerName = Seeker == Host ? "Alice" : "Bob";
            HiderName = Seeker == Host ? "Bob" : "Alice";
            Seeker.WaitForScreen("TimerUI");
            // The seeker aims at the hider's spawned object, sends mouse 1, then aims again and
            // sends mouse 0 half a second later; later tests expect this to count as one kill for
            // the seeker.
            Seeker.Send("wait 1", "aim P_Entity_Player_Hider(Clone)", "mouse 1", "wait 0.5", "aim P_Entity_Player_Hider(Clone)", "mouse 0");
            // The longer wait on the host covers the rest of the 30 s round before the ceremony
            // dialog appears.
            Host.WaitForScreen("DialogText", 90);
            Guest.WaitForScreen("DialogText");
            Host.Send("wait 5");
        }

        /// <summary>The host's key once, then both screens after the given game seconds.</summary>
        public (string Host, string Guest) Continue(float seconds)
        {
            Host.Send("key X", "wait " + seconds);
            return (Host.Screen(), Guest.Screen());
        }

        /// <summary>Screens of one player every half game second, queued so none is missed.</summary>
        public static string Watch(GameProcess player, int count)
        {
            // With count 30 this queues 60 commands, 15 game seconds in all, and then reads 30
            // screens, each ending at the === end === marker.
            player.Send(Enumerable.Range(0, count).SelectMany(i => new[] { "wait 0.5", "screen" }).ToArray());
            return string.Concat(Enumerable.Range(0, count).Select(i => player.WaitFor("=== end ===")));
        }

        public void Dispose()
        {
            Host.Dispose();
            Guest.Dispose();
        }
    }

    static string Value(string screen, string name)
    {
        // Only the first match counts. Null means the widget is absent, which lets a test assert
        // that no third winner slot is shown. The name goes into the pattern as it is, so it must
        // contain no regex characters.
        var m = Regex.Match(screen, name + ": \"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    static string[] Values(string screen, string name)
    {
        // Returns every match in the order it appears on the screen, so for ScoreBarName this is
        // the ranking.
        return Regex.Matches(screen, name + ": \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>A booted save for each player with these progress values set.</summary>
    static string SaveWith(string name, params (string Key, int Value)[] values)
    {
        // Booting once to the main menu and then closing is expected to leave a save.json in the
        // new folder for the edits below.
        string dir = GameProcess.NewFolder();
        using (var game = new GameProcess(name, dir))
        {
            game.WaitForScreen("MainPlayButton");
        }
        string save = Path.Combine(dir, "default", "save.json");
        string text = File.ReadAllText(save);
        foreach (var (key, value) in values)
        {
            // Rewrites the integer stored under each key, negative values included. A key that is
            // not in the file is left out silently, so a misspelt key goes unnoticed.
            text = Regex.Replace(text, "\"" + key + "\": -?\\d+", "\"" + key + "\": " + value);
        }
        File.WriteAllText(save, text);
        return dir;
    }

    static int Saved(string dir, string key)
    {
        // Reads the first integer stored under key; if the key is absent, the empty group makes
        // int.Parse throw.
        return int.Parse(Regex.Match(File.ReadAllText(Path.Combine(dir, "default", "save.json")), "\"" + key + "\": (-?\\d+)").Groups[1].Value);
    }

    static void SkipCeremony(Match match)
    {
        // Twenty presses of X, 3.5 game seconds apart, run through the ceremony until the winner
        // line shows.
        for (int i = 0; i < 20; i++)
        {
            match.Host.Send("key X", "wait 3.5");
        }
        match.Host.WaitForScreen("Let's find out! And the winner is...");
    }

    [Fact]
    public void WinnerSceneRanksEachPlayerOnceAndTheHostsKeyReturnsBothToTheLobby() => GameProcess.Attempts(3, WinnerSceneRanksEachPlayerOnceAndTheHostsKeyReturnsBothToTheLobbyOnce);

    private void WinnerSceneRanksEachPlayerOnceAndTheHostsKeyReturnsBothToTheLobbyOnce()
    {
        using var match = new Match();
        SkipCeremony(match);
        // One more X and three more seconds reach the winner scene with both score bars.
        var (host, guest) = match.Continue(3);
        foreach (string screen in new[] { host, guest })
        {
            // Only the seeker scored, so the seeker ranks first with more than zero points and the
            // hider second with 0. With only two players there is no third place.
            Assert.Equal(new[] { match.SeekerName, match.HiderName }, Values(screen, "ScoreBarName"));
            Assert.True(int.Parse(Values(screen, "ScoreBarScore")[0]) > 0);
            Assert.Equal("0", Values(screen, "ScoreBarScore")[1]);
            Assert.Equal(match.SeekerName, Value(screen, "WinnerName1"));
            Assert.Equal(match.HiderName, Value(screen, "WinnerName2"));
            Assert.Null(Value(screen, "WinnerName3"));
        }
        // Only the host may advance: its screen offers the key while the guest's screen waits.
        Assert.Equal("X to continue", Value(host, "WinnerContinueText"));
        Assert.Equal("Waiting for host to continue...", Value(guest, "WinnerContinueText"));

        match.Host.Send("key X");
        match.Host.WaitForScreen("TitleText: \"Lobby\"");
        match.Guest.WaitForScreen("TitleText: \"Lobby\"");
        Assert.Contains("2 / 8", match.Guest.WaitForScreen("WaitingForHostText"));
    }

    [Fact]
    public void CeremonyShowsThreeBonusesOnEveryScreenAndGivesEachToItsBestPlayer() => GameProcess.Attempts(3, CeremonyShowsThreeBonusesOnEveryScreenAndGivesEachToItsBestPlayerOnce);

    private void CeremonyShowsThreeBonusesOnEveryScreenAndGivesEachToItsBestPlayerOnce()
    {
        using var match = new Match();
        var titles = new List<string>();
        // Each step is one X followed by 4 s. Bonus titles are read at steps 4, 9 and 14, five
        // steps per bonus; the "And" line comes two steps after each title and the winner one step
        // after that.
        for (int i = 0; i < 20; i++)
        {
            var (host, guest) = match.Continue(4);
            if (i != 1)
            {
                // Both players must show the same dialog at every step except step 1.
                Assert.Equal(Value(host, "DialogText"), Value(guest, "DialogText"));
            }
            if (i == 4 || i == 9 || i == 14)
            {
                titles.Add(Value(host, "BonusTitleText"));
                Assert.Equal(titles.Last(), Value(guest, "BonusTitleText"));
            }
            if (i == 6 || i == 11 || i == 16)
            {
                Assert.StartsWith("And ", Value(host, "DialogText"));
            }
            if (i == 7 || i == 12 || i == 17)
            {
                // Sharpshooter is the only bonus the seeker is expected to win. Every other bonus
                // has no winner, and its dialog then shows NoWinner.
                string winner = titles.Last() == "Sharpshooter Bonus!" ? match.SeekerName : null;
                Assert.Equal(winner, Value(host, "CeremonyWinnerName"));
                Assert.Equal(winner, Value(guest, "CeremonyWinnerName"));
                Assert.Contains(winner ?? NoWinner, Value(host, "DialogText"));
            }
        }
        Assert.Equal(3, titles.Distinct().Count());

        var (hostScores, guestScores) = match.Continue(3);
        // The seeker keeps 6 points from the match plus 10 if Sharpshooter was shown, so the bars
        // read 16 and 0, or else 6 and 0.
        int bonus = titles.Contains("Sharpshooter Bonus!") ? 10 : 0;
        Assert.Equal(new[] { (6 + bonus).ToString(), "0" }, Values(hostScores, "ScoreBarScore"));
        Assert.Equal(new[] { (6 + bonus).ToString(), "0" }, Values(guestScores, "ScoreBarScore"));
    }

    [Fact]
    public void LobbyXpBarAddsTheMatchAndPublicBonusAndTheLastUnlockCanBeChosen() => GameProcess.Attempts(3, LobbyXpBarAddsTheMatchAndPublicBonusAndTheLastUnlockCanBeChosenOnce);

    private void LobbyXpBarAddsTheMatchAndPublicBonusAndTheLastUnlockCanBeChosenOnce()
    {
        string seekerDir;
        int earned;
        // Both saves start at 9995 TotalEXP, so that this match's XP brings the NEW UNLOCK checked
        // below.
        using (var match = new Match(SaveWith("Alice", ("TotalEXP", 9995)), SaveWith("Bob", ("TotalEXP", 9995))))
        {
            SkipCeremony(match);
            // earned is the seeker's own score from the winner scene; for example, 16 gives an
            // expected progress of 9995 + 16 + 20 = 10031.
            earned = int.Parse(Values(match.Continue(3).Host, "ScoreBarScore")[0]);
            match.Host.Send("key X");
            // Thirty screens half a second apart capture the XP bar while it fills.
            string bar = Match.Watch(match.Seeker, 30);
            Assert.Contains("Points earned from match:</color> +" + earned, bar);
            Assert.Contains("Public Lobby Bonus:</color> +20", bar);
            Assert.Contains("UnlockText: \"NEW UNLOCK!\"", bar);
            Assert.Contains("CurrentProgressNumText: \"" + (9995 + earned + 20) + "\"", bar);
            Assert.DoesNotContain("XPProgressBarDisplay", bar);

            // Picks name card 8 and waits for one screen dump, so the click has run before the
            // using block closes both games.
            match.Seeker.Send("click IconOptionsButton", "click NameCard8", "wait 1", "screen");
            match.Seeker.WaitFor("=== end ===");
            seekerDir = match.Seeker.DataDir;
        }
        // Both values are read from the seeker's save file after the processes are disposed.
        Assert.Equal(8, Saved(seekerDir, "NameCardIndex"));
        Assert.Equal(9995 + earned + 20, Saved(seekerDir, "TotalEXP"));
    }

    [Fact]
    public void StatsGrowInTheSaveAndAchievementsUnlockLastAndUnlockTheirItems() => GameProcess.Attempts(3, StatsGrowInTheSaveAndAchievementsUnlockLastAndUnlockTheirItemsOnce);

    private void StatsGrowInTheSaveAndAchievementsUnlockLastAndUnlockTheirItemsOnce()
    {
        // Each counter starts so that the match's changes are visible: 99 kills plus the seeker's
        // one kill gives 100, and 9 games played gives 10.
        var progress = new[] { ("TotalKills", 99), ("TotalGamesPlayed", 9), ("TotalGamesWon", 0), ("TotalGamesHosted", 0) };
        string hostDir = SaveWith("Alice", progress), guestDir = SaveWith("Bob", progress);
        string seekerDir, hiderDir, seekerName;
        using (var match = new Match(hostDir, guestDir))
        {
            SkipCeremony(match);
            match.Continue(3);
            match.Host.Send("key X");
            match.Guest.WaitForScreen("TitleText: \"Lobby\"");
            match.Host.WaitForScreen("TitleText: \"Lobby\"");
            // The host's awaited screen dump and the seeker's wait for IconCloseButton ensure both
            // games have handled these clicks before they are closed.
            match.Seeker.Send("click IconOptionsButton", "click Icon35");
            match.Host.Send("click MatchOptionsButton", "click PanelCloseButton", "wait 1", "screen");
            match.Host.WaitFor("=== end ===");
            match.Seeker.WaitForScreen("IconCloseButton");
            seekerDir = match.Seeker.DataDir;
            hiderDir = match.Hider.DataDir;
            seekerName = match.SeekerName;
        }

        Assert.Equal(10, Saved(seekerDir, "TotalGamesPlayed"));
        Assert.Equal(10, Saved(hiderDir, "TotalGamesPlayed"));
        Assert.Equal(100, Saved(seekerDir, "TotalKills"));
        Assert.Equal(99, Saved(hiderDir, "TotalKills"));
        Assert.Equal(1, Saved(seekerDir, "TotalGamesWon"));
        Assert.Equal(0, Saved(hiderDir, "TotalGamesWon"));
        Assert.Equal(1, Saved(hostDir, "TotalGamesHosted"));
        Assert.Equal(0, Saved(guestDir, "TotalGamesHosted"));
        // The per-map point totals are summed over the four maps, so the check holds whichever map
        // the match used.
        Assert.Equal(6, new[] { "ICB", "SushiCity", "SpaceShip", "StinkCity" }.Sum(m => Saved(seekerDir, "TotalPointsOn" + m)));

        // The seeker's game restarts on the same save to check that the unlocks persisted.
        using var again = new GameProcess(seekerName, seekerDir);
        again.WaitForScreen("MainPlayButton");
        again.Send("click MainPlayButton", "click PlayHostButton", "click PlayHostPublicButton");
        again.WaitForScreen("IconOptionsButton");
        again.Send("click IconOptionsButton", "hover NameCard6");
        // Hovering card 6 must no longer mention the Marksman achievement, and clicking it must
        // store index 6; the screen captured after the click serves as the failure message.
        Assert.DoesNotContain("Marksman achievement", again.WaitForScreen("IconCloseButton"));
        again.Send("click NameCard6", "wait 1", "screen");
        string after = again.WaitFor("=== end ===");
        Assert.True(6 == Saved(seekerDir, "NameCardIndex"), after);
        // The single file in the steam folder must record both achievements; ACH_100Kills follows
        // from the kill total reaching 100.
        string achievements = File.ReadAllText(Directory.GetFiles(Path.Combine(seekerDir, "steam")).Single());
        Assert.Contains("ACH_100Kills", achievements);
        Assert.Contains("ACH_JANFAN", achievements);
    }
}
