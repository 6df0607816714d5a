/*
 * Checks the main menu and its settings on single game processes. Most tests use two runs on one
 * data folder: the first run changes something and closes, the test reads or edits
 * default/save.json between runs, and the second run must show the saved values. A using block
 * around each run closes it before the save is read or written, so the game and the test never
 * touch the file at the same time.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootCreatesTheSaveAndTheNextStartLoadsIt()
    {
        string dir = GameProcess.NewFolder();
        string save = Path.Combine(dir, "default", "save.json");
        using (var game = new GameProcess("Alice", dir))
        {
            // One game second in, the preload screen with its progress slider and build label is
            // still up, before the menu is waited for.
            game.Send("wait 1");
            string preload = game.Screen();
            Assert.Contains("ProgressSlider", preload);
            Assert.Contains("BuildVersion: \"Build", preload);
            game.WaitForScreen("MainPlayButton");
        }
        // A fresh folder gets a save with 500 TotalEXP on first boot.
        Assert.Matches("\"TotalEXP\": 500,", File.ReadAllText(save));

        // The saved value is changed to 1234 between runs. Because 1234 is still there after the
        // second run, the next start loads the save instead of writing a new one.
        File.WriteAllText(save, Regex.Replace(File.ReadAllText(save), "\"TotalEXP\": 500,", "\"TotalEXP\": 1234,"));
        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
        }
        Assert.Contains("\"TotalEXP\": 1234,", File.ReadAllText(save));
    }

    [Fact]
    public void MainMenuPanelsReturnSettingsAndThePremiumPopout()
    {
        using var game = new GameProcess("Alice");
        // The premium info and its popout button show on a non-premium start. StoreButton is
        // checked only through the OpenURL line the game prints.
        string menu = game.WaitForScreen("PremiumInfoText");
        Assert.Contains("PremiumOutButton", menu);
        game.Send("click StoreButton");
        game.WaitFor("OpenURL: https://store.example/app/game");

        // Each panel is opened from the nav bar and read right away, and Return goes back to the
        // menu.
        game.Send("click NavPlayButton");
        Assert.Contains("TitleText: \"Online Menu\"", game.Screen());
        game.Send("click ReturnButton");
        Assert.Contains("MainPlayButton", game.Screen());
        game.Send("click NextUpdateButton");
        string next = game.Screen();
        Assert.Contains("TitleText: \"Next Update\"", next);
        // The update's date has passed: no days or hours are left.
        Assert.Contains("TimeDisplay: \"00d 00h\"", next);
        game.Send("click HelpButton");
        Assert.Contains("TitleText: \"Help\"", game.Screen());
        game.Send("click NavOptionsButton");
        Assert.Contains("SfxVolSlider", game.Screen());
        // Half a game second passes before the check that the options panel has closed.
        game.Send("click OptionsCloseButton", "wait 0.5");
        Assert.DoesNotContain("SfxVolSlider", game.Screen());

        // Escape opens the settings panel and a second Escape closes it. Each press gets a tenth
        // of a game second before the screen is read.
        game.Send("key Escape", "wait 0.1");
        Assert.Contains("SettingsCloseButton", game.Screen());
        game.Send("key Escape", "wait 0.1");
        Assert.DoesNotContain("SettingsCloseButton", game.Screen());
    }

    [Fact]
    public void SettingsFromBothMenusAreSavedAndShownAtTheNextStart()
    {
        string dir = GameProcess.NewFolder();
        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
            // Changes are made in both menus during one run. The options menu sets quality to Low
            // and then the settings menu steps it right, so the later change wins.
            game.Send("click NavOptionsButton", "set SfxVolSlider 0.5", "set QualityDropdown Low", "set VSyncDropDown On",
                "click FullScreenToggle", "set ResolutionDropdown 1280 x 720", "click OptionsCloseButton", "wait 0.5",
                "key Escape", "wait 0.1", "click GameButton", "set MusicSlider 0.3", "click VideoButton", "click QualityRight",
                "click SettingsCloseButton");
            // Reading the screen once waits for the game to answer after the queued commands, so
            // they are handled before the process closes and the save is read.
            game.Screen();
        }
        string save = File.ReadAllText(Path.Combine(dir, "default", "save.json"));
        Assert.Contains("\"SFXVolume\": 0.5,", save);
        Assert.Contains("\"MusicVolume\": 0.3,", save);
        Assert.Contains("\"QualityLevel\": 3,", save);
        Assert.Contains("\"VSyncLevel\": 1,", save);

        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
            game.Send("click NavOptionsButton");
            string options = game.Screen();
            Assert.Contains("SfxVolSlider: 0.5", options);
            Assert.Contains("MusicVolSlider: 0.3", options);
            // The fullscreen toggle was clicked once, so it is off at the next start. The chosen
            // resolution is entry 0 of the dropdown.
            Assert.Contains("FullScreenToggle: off", options);
            Assert.Contains("ResolutionDropdown: 0 (1280 x 720)", options);
            Assert.Contains("QualityDropdown: 1 (Medium)", options);
            Assert.Contains("VSyncDropDown: 1 (On)", options);
            game.Send("click OptionsCloseButton", "wait 0.5", "key Escape", "wait 0.1");
            string settings = game.Screen();
            // The settings menu shows the same values in its own form, such as 1280x720 without
            // spaces and the quality in capitals.
            Assert.Contains("ResolutionValue: \"1280x720\"", settings);
            Assert.Contains("QualityValue: \"MEDIUM\"", settings);
            Assert.Contains("VsyncToggle: on", settings);
            Assert.Contains("FsToggle: off", settings);
        }
    }

    [Fact]
    public void ControlsRebindRefuseABoundKeyAndKeepSensitivityAndInvert()
    {
        string dir = GameProcess.NewFolder();
        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
            // Seeker sensitivity is set from the settings Input tab and the key rebinds from the
            // options controls panel, so the save must gather values from both.
            game.Send("key Escape", "wait 0.1", "click InputButton", "set SettingsSeekerSensitivitySlider 200", "click SettingsCloseButton",
                "click NavOptionsButton", "click ControlOptionsButton", "click KeyForwardMovementButton", "key I", "wait 0.1",
                "click KeyBackwardMovementButton", "key A", "wait 0.1");
            // Forward is rebound to I. A, a key that is already bound, is refused for backward,
            // which stays on S, and the warning text shows.
            string refused = game.Screen();
            Assert.Contains("KeyForwardMovementText: \"I\"", refused);
            Assert.Contains("KeyAlreadyEnteredText", refused);
            Assert.Contains("KeyBackwardMovementText: \"S\"", refused);
            // One game second later the warning is gone.
            game.Send("wait 1");
            Assert.DoesNotContain("KeyAlreadyEnteredText", game.Screen());
            game.Send("set HiderSensitivitySlider 5", "click InverseYToggle", "click ControlsCloseButton");
            game.Screen();
        }
        string save = File.ReadAllText(Path.Combine(dir, "default", "save.json"));
        Assert.Contains("\"InputForwardKey\": \"I\",", save);
        Assert.Contains("\"InputHiderCamSensitivity\": 5,", save);
        Assert.Contains("\"InputSeekerCamSensitivity\": 200,", save);
        // The InverseYToggle click is stored as InputInvertedSeekerControls = 1.
        Assert.Contains("\"InputInvertedSeekerControls\": 1,", save);

        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
            game.Send("click NavOptionsButton", "click ControlOptionsButton");
            string controls = game.Screen();
            Assert.Contains("KeyForwardMovementText: \"I\"", controls);
            Assert.Contains("HiderSensitivitySlider: 5", controls);
            Assert.Contains("SeekerSensitivitySlider: 200", controls);
            Assert.Contains("InverseYToggle: on", controls);
        }
    }

    [Fact]
    public void CustomiseChoicesSurviveARestartAndLockedOnesShowWhy()
    {
        string dir = GameProcess.NewFolder();
        string save = Path.Combine(dir, "default", "save.json");
        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
        }
        // The edited stats meet some unlocks and not others. Four wins are one short of the five
        // that HatOption31 asks for.
        File.WriteAllText(save, File.ReadAllText(save).Replace("\"TotalGamesWon\": 0,", "\"TotalGamesWon\": 4,")
            .Replace("\"TotalKills\": 0,", "\"TotalKills\": 100,").Replace("\"TotalPointsOnICB\": 0,", "\"TotalPointsOnICB\": 500,"));

        // The host path is kept as an array and passed whole to Send in both runs.
        string[] host = { "click MainPlayButton", "click PlayHostButton", "click PlayHostPublicButton" };
        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
            game.Send(host);
            game.WaitForScreen("AvatarSelectButton");
            // Hovering the locked hat shows its requirement and the current progress of 4.
            game.Send("click AvatarSelectButton", "click HatOption31", "hover HatOption31");
            string locked = game.Screen();
            Assert.Contains("UnlockPopupText: \"Win 5 games<color=white> to unlock this outfit.\"", locked);
            Assert.Contains("UnlockProgressCurrent: \"4\"", locked);
            game.Send("click ShirtNavButton", "wait 0.3", "click ShirtOption30", "click SeekerNavButton", "wait 0.3",
                "click SeekerOption1", "click AvatarCloseButton", "click IconOptionsButton", "click Icon33", "click NameCard1",
                "click IconCloseButton");
            game.Screen();
        }
        string saved = File.ReadAllText(save);
        // HatID stays at 17 and is not the clicked locked hat's option. The shirt, seeker skin,
        // icon and name card choices are all stored.
        Assert.Contains("\"HatID\": 17,", saved);
        Assert.Contains("\"ShirtID\": 30,", saved);
        Assert.Contains("\"SeekerSkinIndex\": 1,", saved);
        Assert.Contains("\"IconIndex\": 33,", saved);
        Assert.Contains("\"NameCardIndex\": 1,", saved);

        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
            game.Send(host);
            game.WaitForScreen("AvatarSelectButton");
            game.Send("click IconOptionsButton");
            string icons = game.Screen();
            Assert.Contains("Icon33: on", icons);
            Assert.Contains("NameCard1: on", icons);
            // Each debug command prints a line about the named object. WaitFor returns that line,
            // which must show the object active under its holder.
            game.Send("click IconCloseButton", "click AvatarSelectButton", "debug Shirt30", "click SeekerNavButton", "debug SeekerSkin1");
            Assert.Contains("active=True parent=ShirtHolder", game.WaitFor("debug Shirt30"));
            Assert.Contains("active=True parent=SeekerAvatarDisplay", game.WaitFor("debug SeekerSkin1"));
            // HatOption30, unlike 31, is taken, and the save holds it once the run closes.
            game.Send("click HairNavButton", "wait 0.3", "click HatOption30", "click AvatarCloseButton");
            game.Screen();
        }
        Assert.Contains("\"HatID\": 30,", File.ReadAllText(save));
    }
}
