/*
 * Drives several game processes that share one sessions folder through typed UI commands, and
 * checks hosting, room search, joining, lobby options and leaving. Each public fact hands its
 * matching Once method to GameProcess.Attempts(3, ...), and each Once run makes a new sessions
 * folder, so rooms from an earlier attempt are never listed. The helpers wrap the usual menu paths
 * (Host, Find, Join, OpenOptions) and three ways of reading results: Session reads a room's JSON
 * record from the folder, After and Catch sample the screen at set points of game time for
 * short-lived messages, and WaitForNo polls in wall time until text disappears. Each helper
 * expects the game to already be on the screen it starts from.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Reads every .json file under the sessions folder, subfolders included, and returns the text
    /// of the one holding "Name":"host" in compact form with no space after the colon. Single
    /// throws if no record matches yet or if two rooms share the host name, and that fails the
    /// test.
    /// </summary>
    static string Session(string sessions, string host)
    {
        return Directory.GetFiles(sessions, "*.json", SearchOption.AllDirectories).Select(File.ReadAllText)
            .Single(s => s.Contains("\"Name\":\"" + host + "\""));
    }

    /// <summary>The screen a number of game seconds on (for messages shown a few seconds).</summary>
    static string After(GameProcess game, float seconds)
    {
        // InvariantCulture keeps the decimal point a dot, so 0.5f is sent as "wait 0.5" and not
        // "wait 0,5" on a machine with a comma locale.
        game.Send("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return game.Screen();
    }

    /// <summary>
    /// Looks every half game second for 15 game seconds (queued at once, so the looks keep game time)
    /// and returns the first screen that shows the text (a message shown a few seconds).
    /// </summary>
    static string Catch(GameProcess game, string text)
    {
        // All 30 pairs are sent before any reply is read, so the game runs them back to back: 30 ×
        // 0.5 = 15 game seconds of looks, however slowly the replies are read.
        for (int i = 0; i < 30; i++)
        {
            game.Send("wait 0.5", "screen");
        }
        string seen = null;
        // Reads exactly one screen block for each queued "screen" command, so no reply is left
        // over for a later WaitFor to pick up by mistake.
        for (int i = 0; i < 30; i++)
        {
            game.WaitFor("=== screen ===");
            string screen = game.WaitFor("=== end ===");
            // Keeps the first matching screen. The later screens are still read to use up their
            // replies, but they are ignored.
            seen ??= screen.Contains(text) ? screen : null;
        }
        Assert.True(seen != null, "\"" + text + "\" not seen");
        return seen;
    }

    /// <summary>
    /// Unlike Catch, this polls in wall time: a new screen every 200 ms until the text is gone or
    /// 30 seconds pass. On timeout the assertion fails on the last screen, which still holds the
    /// text.
    /// </summary>
    static string WaitForNo(GameProcess game, string text)
    {
        var clock = Stopwatch.StartNew();
        string screen = game.Screen();
        while (screen.Contains(text) && clock.Elapsed.TotalSeconds < 30)
        {
            Thread.Sleep(200);
            screen = game.Screen();
        }
        Assert.DoesNotContain(text, screen);
        return screen;
    }

    /// <summary>
    /// Expects the main menu. It clicks through to the given host button, public or private, and
    /// returns once the lobby counts one player of eight, meaning the room is open with only the
    /// host in it.
    /// </summary>
    static void Host(GameProcess game, string button)
    {
        game.WaitForScreen("MainPlayButton");
        game.Send("click MainPlayButton", "click PlayHostButton", "click " + button);
        game.WaitForScreen("PlayerCountText: \"1 / 8\"");
    }

    /// <summary>
    /// Needs the play menu open. It blocks until at least one room is listed, because it waits for
    /// any SessionName entry.
    /// </summary>
    static void Find(GameProcess game)
    {
        game.Send("click PlayFindButton");
        game.WaitForScreen("SessionName:");
    }

    /// <summary>
    /// Ends on the join click without waiting for the lobby, so callers then wait for the player
    /// count or for a refusal message themselves.
    /// </summary>
    static void Join(GameProcess guest)
    {
        guest.WaitForScreen("MainPlayButton");
        guest.Send("click MainPlayButton");
        Find(guest);
        guest.Send("click JoinButton");
    }

    /// <summary>
    /// Leaves the options panel open on the given tab. Callers close it with PanelCloseButton after
    /// sending their changes.
    /// </summary>
    static void OpenOptions(GameProcess game, string tab)
    {
        game.Send("click MatchOptionsButton", "click " + tab);
    }

    [Fact]
    public void B1_HostAPublicAndAPrivateGame() => GameProcess.Attempts(3, B1_HostAPublicAndAPrivateGameOnce);

    private void B1_HostAPublicAndAPrivateGameOnce()
    {
        // A public and a private room are open side by side, and each one's record is checked. The
        // public room shows PUBLIC with an empty password. The private room's code is five
        // capitals or digits and is also stored as its Password. Diamond Grab is the mode a plain
        // host gets.
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        Host(alice, "PlayHostPublicButton");
        Host(bob, "PlayHostPrivateButton");

        Assert.Contains("RoomCodeText: \"PUBLIC\"", alice.Screen());
        Assert.Contains("\"Private\":\"0\",\"Started\":\"0\",\"MaxPlayers\":\"8\",\"Password\":\"\"", Session(sessions, "Alice"));

        // If no code is shown the match fails and Groups[1].Value is empty, which the next
        // assertion reports.
        string code = Regex.Match(bob.Screen(), "RoomCodeText: \"([A-Z0-9]{5})\"").Groups[1].Value;
        Assert.NotEqual("", code);
        Assert.Contains("\"Private\":\"1\",\"Started\":\"0\",\"MaxPlayers\":\"8\",\"Password\":\"" + code + "\"", Session(sessions, "Bob"));
        Assert.Contains("\"GameMode\":\"Diamond Grab\"", Session(sessions, "Bob"));
    }

    [Fact]
    public void B2_FindAndJoin() => GameProcess.Attempts(3, B2_FindAndJoinOnce);

    private void B2_FindAndJoinOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        // With no room open, quick match hosts one.
        alice.WaitForScreen("MainPlayButton");
        alice.Send("click MainPlayButton", "click QuickMatchButton");
        alice.WaitForScreen("RoomCodeText: \"PUBLIC\"");

        bob.WaitForScreen("MainPlayButton");
        bob.Send("click MainPlayButton");
        Find(bob);
        // "bo" must leave Alice's room out, and "AL" in capitals must bring it back, so the search
        // ignores case.
        bob.Send("type SearchSession bo");
        Assert.DoesNotContain("SessionName: \"Alice\"", bob.Screen());
        bob.Send("type SearchSession AL");
        bob.WaitForScreen("SessionName: \"Alice\"");
        // Clears the search and flips DgToggle in the filter. After Alice's room changes to seven
        // players, Bob's list must empty while the room is still counted.
        bob.Send("type SearchSession ", "click FilterButton", "click DgToggle", "click FilterSaveButton");
        OpenOptions(alice, "PanelGameButton");
        alice.Send("set MaxPlayersSlider 7", "click PanelCloseButton");
        // TotalSessionsText still reads "1" while no room is listed, so the total counts rooms
        // that the filter hides.
        Assert.Contains("TotalSessionsText: \"1\"", WaitForNo(bob, "SessionName:"));
        // Flipping DgToggle back and returning the room to eight players must list it again with
        // one of eight slots taken.
        bob.Send("click FilterButton", "click DgToggle", "click FilterSaveButton");
        OpenOptions(alice, "PanelGameButton");
        alice.Send("set MaxPlayersSlider 8", "click PanelCloseButton");
        bob.WaitForScreen("SessionSlots: \"1/8\"");

        bob.Send("click JoinButton");
        bob.WaitForScreen("<color=grey>   Host");
        alice.WaitForScreen("PlayerCountText: \"2 / 8\"");

        bob.Send("click ReturnButton");
        bob.WaitForScreen("PlayFindButton");
        Find(bob);
        // With one room open, the random join must land in Alice's lobby, which is checked by the
        // host tag and by the count rising to two.
        bob.Send("click RandomButton", "click RandomSessionConfirm");
        string lobby = bob.WaitForScreen("<color=grey>   Host");
        Assert.Contains("PlayerCountText: \"2 / 8\"", lobby);

        bob.Send("click ReturnButton");
        bob.WaitForScreen("PlayFindButton");
        OpenOptions(alice, "PanelGameButton");
        // Making the room private gives it a five-character code. It is read once the options
        // panel has closed.
        alice.Send("click PrivateGameToggle", "click PanelCloseButton");
        string code = Regex.Match(alice.WaitForScreen("MatchOptionsButton"), "RoomCodeText: \"([A-Z0-9]{5})\"").Groups[1].Value;
        // The code is typed in lower case and still finds the room, so code entry ignores case.
        bob.Send("type PlayPrivateCodeField " + code.ToLowerInvariant(), "click PlayFindPrivateButton");
        bob.WaitForScreen("PlayerCountText: \"2 / 8\"");

        bob.Send("click ReturnButton");
        bob.WaitForScreen("PlayFindButton");
        Find(bob);
        // After switching to the USA region the list is expected to be empty: Alice's room is not
        // shown and the total reads zero.
        bob.Send("click RegionButton", "click UsaButton", "wait 7", "click RegionSaveButton");
        string us = bob.WaitForScreen("RegionText: \"USA\"");
        Assert.DoesNotContain("SessionName: \"Alice\"", us);
        Assert.Contains("TotalSessionsText: \"0\"", us);
    }

    [Fact]
    public void B2_APremiumHostsVampireRoomIsListedAndKeepsItsMode() => GameProcess.Attempts(3, B2_APremiumHostsVampireRoomIsListedAndKeepsItsModeOnce);

    private void B2_APremiumHostsVampireRoomIsListedAndKeepsItsModeOnce()
    {
        string sessions = GameProcess.NewFolder();
        // Only Alice is premium. Picking Vampire and listing the room works only through her host
        // panel.
        using var alice = new GameProcess("Alice", null, sessions, premium: true);
        using var bob = new GameProcess("Bob", null, sessions);
        alice.WaitForScreen("MainPlayButton");
        // Left of the first mode is the last one, Vampire.
        alice.Send("click MainPlayButton", "click PlayHostButton", "click ModeLeftArrow", "click PlayHostPublicButton");
        alice.WaitForScreen("PlayerCountText: \"1 / 8\"");
        bob.WaitForScreen("MainPlayButton");
        bob.Send("click MainPlayButton");
        Find(bob);
        // Bob's filter is reset to its defaults, so the Vampire room must still show up under the
        // default filter.
        bob.Send("click FilterButton", "click DefaultButton", "click FilterSaveButton");

        OpenOptions(alice, "PanelGameButton");
        alice.Send("set MaxPlayersSlider 7", "click PanelCloseButton");
        // The room is listed with its new seven-player limit, and its record keeps the Vampire
        // mode after the options change.
        Assert.Contains("SessionName: \"Alice\"", bob.WaitForScreen("SessionSlots: \"1/7\""));
        Assert.Contains("\"GameMode\":\"Vampire\"", Session(sessions, "Alice"));
        OpenOptions(alice, "PanelGameButton");
        // Clicking right from Vampire must land on Death Race, so the mode list wraps round at its
        // end in both directions.
        alice.Send("click GamemodeRightButton");
        alice.WaitForScreen("CurrentGameModeText: \"Death Race\"");
    }

    [Fact]
    public void B2_AWrongCodeAndAFullRoomAreRefusedWithTheirReason() => GameProcess.Attempts(3, B2_AWrongCodeAndAFullRoomAreRefusedWithTheirReasonOnce);

    private void B2_AWrongCodeAndAFullRoomAreRefusedWithTheirReasonOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        using var carol = new GameProcess("Carol", null, sessions);
        Host(alice, "PlayHostPublicButton");

        carol.WaitForScreen("MainPlayButton");
        // qqqqq is a code of the right length that no open room has, so the search fails with the
        // not-found message.
        carol.Send("click MainPlayButton", "type PlayPrivateCodeField qqqqq", "click PlayFindPrivateButton");
        Catch(carol, "Can't find a room with that code.");
        // Quick match after a wrong code still looks for an open room.
        carol.Send("click QuickMatchButton");
        carol.WaitForScreen("PlayerCountText: \"2 / 8\"");

        OpenOptions(alice, "PanelGameButton");
        // With the limit at two and Alice and Carol already in the room, Bob's join is refused.
        alice.Send("set MaxPlayersSlider 2", "click PanelCloseButton");
        Join(bob);
        // The doubled backslash matches the two characters backslash and n, as the screen prints
        // them inside the message.
        Catch(bob, "Cannot Join: \\n Room is full");

        // Leaving a room found by quick match goes back to the menu.
        carol.Send("click ReturnButton", "wait 4");
        string menu = carol.WaitForScreen("PlayFindButton");
        Assert.DoesNotContain("RoomCodeText", menu);
    }

    [Fact]
    public void B3_Lobby() => GameProcess.Attempts(3, B3_LobbyOnce);

    private void B3_LobbyOnce()
    {
        string sessions = GameProcess.NewFolder();
        string aliceDir = GameProcess.NewFolder();
        string save = Path.Combine(aliceDir, "default", "save.json");
        // The first run only creates Alice's save in aliceDir. The process is closed before the
        // file is edited, so the game does not overwrite the edited stats.
        using (var first = new GameProcess("Alice", aliceDir, sessions))
        {
            first.WaitForScreen("MainPlayButton");
        }
        // Replace does nothing if the text is not found, and the missed edit then shows up as a
        // failure of the wins check on the profile.
        File.WriteAllText(save, File.ReadAllText(save).Replace("\"TotalGamesWon\": 0,", "\"TotalGamesWon\": 7,"));

        using var alice = new GameProcess("Alice", aliceDir, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        Host(alice, "PlayHostPublicButton");
        Join(bob);
        Assert.Contains("<color=grey>   Host", bob.WaitForScreen("PlayerCountText: \"2 / 8\""));
        Assert.Contains("Bob", alice.WaitForScreen("PlayerCountText: \"2 / 8\""));

        bob.Send("click ReadyUpToggle");
        alice.WaitForScreen("ReadyIconText: \"READY\"");
        // The first profile button on Bob's screen is on Alice's row.
        bob.Send("click ProfileButton");
        string profile = bob.WaitForScreen("ProfilePlayerXP:");
        // The profile Bob opens shows Alice's name and the seven wins from her edited save, so the
        // host's stats reach the guest's view.
        Assert.Matches("ProfilePlayerName: \"[^\"]*Alice", profile);
        Assert.Contains("TotalGamesWon: \"7\"", profile);

        // A harmless word holding a listed fragment is sent.
        bob.Send("type ChatInputField you moron", "click ChatSendButton", "type ChatInputField hello, mustard there", "click ChatSendButton");
        string chat = Catch(alice, "MessageText: \"Bob: hello, mustard there\"");
        Assert.DoesNotContain("moron", chat);

        OpenOptions(alice, "PanelGameButton");
        // The mode change, the new limit and the extra options are all made in one visit to the
        // panel. The trailing second of game time comes before the record and the save are read.
        alice.Send("click GamemodeRightButton", "set MaxPlayersSlider 6",
            "click PanelExtraButton", "set PointsSliderGooseKill 7", "set ExtraNPCsSlider 12", "click PanelCloseButton", "wait 1");
        bob.WaitForScreen("PlayerCountText: \"2 / 6\"");
        // The room record drops Diamond Grab, and Alice's own save.json holds the extra option
        // values while the game is still running.
        Assert.DoesNotContain("\"GameMode\":\"Diamond Grab\"", Session(sessions, "Alice"));
        Assert.Contains("\"PointsGooseKill\": 7,", File.ReadAllText(save));
        Assert.Contains("\"ExtraNpcs\": 12,", File.ReadAllText(save));

        // KickButton on Alice's screen removes her only guest. Bob is told, and the count falls to
        // one of six.
        alice.Send("click KickButton");
        Catch(bob, "You have been kicked from lobby");
        alice.WaitForScreen("PlayerCountText: \"1 / 6\"");

        // The host leaving afterwards is not told it was kicked.
        alice.Send("click ReturnButton");
        string left = After(alice, 2);
        Assert.Contains("PlayFindButton", left);
        Assert.DoesNotContain("kicked", left);
    }

    [Fact]
    public void B3_TheHostsExtraOptionsComeBackFromTheSaveAndResetRestoresThem() => GameProcess.Attempts(3, B3_TheHostsExtraOptionsComeBackFromTheSaveAndResetRestoresThemOnce);

    private void B3_TheHostsExtraOptionsComeBackFromTheSaveAndResetRestoresThemOnce()
    {
        string dir = GameProcess.NewFolder();
        string save = Path.Combine(dir, "default", "save.json");
        // The first run sets three extra options and closes. No sessions folder is passed, because
        // only the host's own save matters here.
        using (var alice = new GameProcess("Alice", dir))
        {
            Host(alice, "PlayHostPublicButton");
            OpenOptions(alice, "PanelExtraButton");
            alice.Send("set PointsSliderGooseKill 7", "set PointsSliderBreadSurvivorBonus 9", "set ExtraNPCsSlider 12", "click PanelCloseButton");
        }
        using (var alice = new GameProcess("Alice", dir))
        {
            Host(alice, "PlayHostPublicButton");
            OpenOptions(alice, "PanelExtraButton");
            string extra = alice.WaitForScreen("PointsSliderGooseKill");
            Assert.Contains("slider PointsSliderGooseKill: 7", extra);
            Assert.Contains("slider PointsSliderBreadSurvivorBonus: 9", extra);
            Assert.Contains("slider ExtraNPCsSlider: 12", extra);
            // AdjustToPlayerCountToggle is checked at its default value next to the restored
            // sliders.
            Assert.Contains("toggle AdjustToPlayerCountToggle: on", extra);
            alice.Send("click ResetDefaultButton");
            // Reset brings GooseKill back to 3. The save read after the process closes must hold
            // that value and zero extra NPCs.
            alice.WaitForScreen("slider PointsSliderGooseKill: 3");
        }
        Assert.Contains("\"PointsGooseKill\": 3,", File.ReadAllText(save));
        Assert.Contains("\"ExtraNpcs\": 0,", File.ReadAllText(save));
    }

    [Fact]
    public void B3_TheHostsSeekerPickIsTheSeekerAndB2_ALateComerJoinsAsASpectator() => GameProcess.Attempts(3, B3_TheHostsSeekerPickIsTheSeekerAndB2_ALateComerJoinsAsASpectatorOnce);

    private void B3_TheHostsSeekerPickIsTheSeekerAndB2_ALateComerJoinsAsASpectatorOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        using var carol = new GameProcess("Carol", null, sessions);
        using var dave = new GameProcess("Dave", null, sessions);
        Host(alice, "PlayHostPublicButton");
        // Guests join in order, and each waits for its own count before the next joins, so Bob is
        // player 2 and Carol player 3.
        foreach (var (guest, count) in new[] { (bob, "2 / 8"), (carol, "3 / 8") })
        {
            Join(guest);
            guest.WaitForScreen("PlayerCountText: \"" + count + "\"");
            guest.Send("click ReadyUpToggle");
        }
        // Carol joined second, so she is player 3.
        OpenOptions(alice, "PanelExtraButton");
        // The host readies last and waits one game second before starting. Each player's intro
        // then tells their role: seeker text for Carol, hider text for Bob.
        alice.Send("click SeekerPlayer3", "click PanelCloseButton", "click ReadyUpToggle", "wait 1", "click StartButton");
        Assert.Contains("Shoot a hider to score points.", carol.WaitForScreen("IntroDescription2"));
        Assert.Contains("Grab diamonds to score points.", bob.WaitForScreen("IntroDescription2"));

        dave.WaitForScreen("MainPlayButton");
        dave.Send("click MainPlayButton");
        Find(dave);
        // Once the round runs, the room is listed as STARTED. Joining it needs an extra
        // confirmation and puts Dave in as a spectator.
        dave.WaitForScreen("SessionType: \"STARTED\"");
        dave.Send("click JoinButton", "click JoinStartedConfirm");
        dave.WaitForScreen("SpectatingPlayerName");
    }

    [Fact]
    public void B4_LeaveAndLoseTheHost() => GameProcess.Attempts(3, B4_LeaveAndLoseTheHostOnce);

    private void B4_LeaveAndLoseTheHostOnce()
    {
        string sessions = GameProcess.NewFolder();
        using var alice = new GameProcess("Alice", null, sessions);
        using var bob = new GameProcess("Bob", null, sessions);
        Host(alice, "PlayHostPublicButton");
        Join(bob);
        bob.WaitForScreen("PlayerCountText: \"2 / 8\"");

        bob.Send("click ReturnButton");
        // Half a game second after leaving, the popup still reads DISCONNECTING, before the menu
        // comes back.
        Assert.Contains("PopupText: \"DISCONNECTING...\"", After(bob, 0.5f));
        bob.WaitForScreen("PlayFindButton");
        alice.WaitForScreen("PlayerCountText: \"1 / 8\"");

        // Back in, the ready toggle starts off again.
        Find(bob);
        bob.Send("click JoinButton");
        Assert.Contains("toggle ReadyUpToggle: off", bob.WaitForScreen("PlayerCountText: \"2 / 8\""));

        // The host's game quits.
        alice.Send("quit");
        // After the host's process quits, Bob is sent back to the play menu with a timeout error.
        Assert.Contains("PlayFindButton", Catch(bob, "Connection Error: Timeout"));
    }
}
