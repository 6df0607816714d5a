/*
 * Builds the options menu, the key rebinding list and the tabbed settings menu as component trees,
 * filling each UI component's fields with the child widgets it creates. Options always nests a
 * rebinding list in its controls display, and adds the kick-player widgets only when built for a
 * match. Controls and Settings each make one button per entry in KeyNames and tie it back to their
 * menu, so the same action names drive both. Settings calls Fill only after every widget exists,
 * while Controls calls it before its key buttons are made.
 */
using System.Collections.Generic;
using JustActNatural.UI;
using TMPro;
using UnityEngine;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>The options menu (main menu and match) and the settings menu.</summary>
    public static class Menus
    {
        /// <summary>
        /// Wraps Ui for a TMP_Dropdown and appends the given labels in order, so index 0 is the
        /// first label. With no labels, as for the resolution dropdown, the list stays empty.
        /// </summary>
        static TMP_Dropdown Dropdown(string name, Transform parent, params string[] options)
        {
            var d = (TMP_Dropdown)Ui(typeof(TMP_Dropdown), name, parent);
            d.AddOptions(new List<string>(options));
            return d;
        }

        /// <summary>UIOptionsMenu: in a match it also has the leave-match and kick buttons.</summary>
        public static UIOptionsMenu Options(Transform parent, string name, bool inMatch, bool active = true)
        {
            var o = Add<UIOptionsMenu>(name, parent, active);
            o.gameObject.AddComponent<Animator>();
            o.mainOptionsDisplay = Go("MainOptionsDisplay", o.transform);
            var main = o.mainOptionsDisplay.transform;
            // Both volume sliders span 0 to 1 and start at 0.1.
            o.sfxVolSlider = Slider("SfxVolSlider", main, 0, 1, 0.1f, false);
            o.musicVolSlider = Slider("MusicVolSlider", main, 0, 1, 0.1f, false);
            o.fullScreenToggle = Toggle("FullScreenToggle", main);
            o.inGameChatToggle = Toggle("InGameChatToggle", main, true);
            o.hideXPToggle = Toggle("HideXPToggle", main);
            o.resolutionDropdown = Dropdown("ResolutionDropdown", main);
            // Quality labels run High, Medium, Low, so index 0 is High; VSync below is Off at 0
            // and On at 1.
            o.qualityDropdown = Dropdown("QualityDropdown", main, "High", "Medium", "Low");
            o.vSyncDropDown = Dropdown("VSyncDropDown", main, "Off", "On");
            o.controlOptionsButton = Button("ControlOptionsButton", main, "CONTROLS");
            o.closeButton = Button("OptionsCloseButton", main, "CLOSE");
            o.quitGameButton = Button("QuitGameButton", main, "QUIT GAME");
            // Only a match menu gets the leave and kick buttons, the kick list and the entry
            // prefab. The kick display itself is made in both branches, so kickPlayersDisplay is
            // never left unset.
            if (inMatch)
            {
                o.quitMatchButton = Button("QuitMatchButton", main, "LEAVE MATCH");
                o.kickplayersButton = Button("KickPlayersButton", main, "KICK PLAYERS");
                o.kickPlayersDisplay = Go("KickPlayersDisplay", o.transform, false);
                o.kickplayersListHolder = Go("KickPlayersList", o.kickPlayersDisplay.transform);
                o.kickPlayersCloseButton = Button("KickPlayersCloseButton", o.kickPlayersDisplay.transform, "BACK");
                o.kickPlayersEntry = Prefabs.KickEntry();
            }
            else
            {
                o.kickPlayersDisplay = Go("KickPlayersDisplay", o.transform, false);
            }
            o.controlOptionsDisplay = Go("ControlOptionsDisplay", o.transform, false);
            o.controlsMenuCloseButton = Button("ControlsCloseButton", o.controlOptionsDisplay.transform, "BACK");
            // The rebinding list goes inside the controls display, which starts hidden; the return
            // value is not kept.
            Controls(o.controlOptionsDisplay.transform);
            return o;
        }

        /// <summary>The key rebinding list with its sensitivity and invert options.</summary>
        public static UICustomControlsDisplay Controls(Transform parent)
        {
            var c = Add<UICustomControlsDisplay>("CustomControls", parent);
            c.pressNewKeyDisplay = Go("PressNewKeyDisplay", c.transform, false);
            Text("PressNewKeyText", c.pressNewKeyDisplay.transform, "Press a new key");
            c.keyAlreadyEnteredDisplay = Go("KeyAlreadyEnteredDisplay", c.transform, false);
            Text("KeyAlreadyEnteredText", c.keyAlreadyEnteredDisplay.transform, "That key is already bound");
            // Hider sensitivity spans 0.5 to 10 starting at 3, and seeker sensitivity 10 to 300
            // starting at 100. The settings menu's input tab uses the same ranges.
            c.hiderSensitivitySlider = Slider("HiderSensitivitySlider", c.transform, 0.5f, 10, 3, false);
            c.seekerSensitivitySlider = Slider("SeekerSensitivitySlider", c.transform, 10, 300, 100, false);
            // Fill runs before the key buttons exist, so it sees only the widgets made above.
            c.Fill();
            foreach (var key in KeyNames)
            {
                // For key "UseItem" this makes KeyUseItemButton with a KeyUseItemText label.
                var b = Button("Key" + key + "Button", c.transform);
                var option = b.gameObject.AddComponent<UICustomControlsOptionButton>();
                option.keyName = key;
                option.currentButtonText = Text("Key" + key + "Text", b.transform);
                // option is declared inside the loop, so each listener passes its own button's
                // option, not the last one.
                b.onClick.AddListener(() => c.OnSelectedOptionButton(option));
            }
            return c;
        }

        /// <summary>UISettingsMenu (Esc): video, game and input tabs.</summary>
        public static UISettingsMenu Settings(Transform parent)
        {
            var s = Add<UISettingsMenu>("SettingsMenu", parent, false);
            var video = Go("VideoPanel", s.transform);
            var game = Go("GamePanel", s.transform, false);
            var input = Go("InputPanel", s.transform, false);
            // Set returns the menu, which lets the assignments chain; the video panel is the only
            // tab created active.
            s.Set("_videoPanel", video).Set("_gamePanel", game).Set("_inputPanel", input);
            s.Set("_videoButton", Button("VideoButton", s.transform, "VIDEO"))
                .Set("_gameButton", Button("GameButton", s.transform, "GAME"))
                .Set("_inputButton", Button("InputButton", s.transform, "INPUT"))
                .Set("_buttonClose", Button("SettingsCloseButton", s.transform, "CLOSE"))
                .Set("_quitButton", Button("SettingsQuitButton", s.transform, "QUIT"));
            var v = video.transform;
            s.Set("_resolutionLeft", Button("ResolutionLeft", v, "<"))
                .Set("_resolutionValue", Text("ResolutionValue", v))
                .Set("_resolutionRight", Button("ResolutionRight", v, ">"))
                .Set("_resSetButton", Button("ResSetButton", v, "APPLY"))
                .Set("_qualityLeft", Button("QualityLeft", v, "<"))
                .Set("_qualityValue", Text("QualityValue", v))
                .Set("_qualityRight", Button("QualityRight", v, ">"))
                .Set("_vsyncToggle", Toggle("VsyncToggle", v))
                .Set("_fsToggle", Toggle("FsToggle", v))
                .Set("_motionBlurToggle", Toggle("MotionBlurToggle", v))
                .Set("_bloomToggle", Toggle("BloomToggle", v))
                .Set("_antiAToggle", Toggle("AntiAToggle", v));
            var g = game.transform;
            s.Set("_sfxSlider", Slider("SfxSlider", g, 0, 1, 0.1f, false))
                .Set("_sfxValue", Text("SfxValue", g))
                .Set("_musicSlider", Slider("MusicSlider", g, 0, 1, 0.1f, false))
                .Set("_musicValue", Text("MusicValue", g))
                .Set("_showNewsToggle", Toggle("ShowNewsToggle", g, true));
            var i = input.transform;
            // The displayResolutions list is fixed at four entries in this order, whatever the
            // screen.
            s.Set("_hiderSensitivitySlider", Slider("SettingsHiderSensitivitySlider", i, 0.5f, 10, 3, false))
                .Set("_seekerSensitivitySlider", Slider("SettingsSeekerSensitivitySlider", i, 10, 300, 100, false))
                .Set("_invertYToggle", Toggle("InvertYToggle", i))
                .Set("_newKeyDisplay", Go("NewKeyDisplay", i, false))
                .Set("_keyAlreadyEnteredDisplay", Go("SettingsKeyAlreadyEnteredDisplay", i, false))
                .Set("_displayResolutions", new List<string> { "1920x1080", "1600x900", "1280x720", "2560x1440" });
            // Both labels find their parents through Get; a missing or non-GameObject value gives
            // a null parent.
            Text("NewKeyText", s.Get("_newKeyDisplay") is GameObject nk ? nk.transform : null, "Press a new key");
            Text("SettingsKeyAlreadyEnteredText", s.Get("_keyAlreadyEnteredDisplay") is GameObject ka ? ka.transform : null, "That key is already bound");
            foreach (var key in KeyNames)
            {
                var b = Button("Input" + key + "Button", i);
                // Each input button carries its own key name, a link back to the menu and its
                // label text.
                b.gameObject.AddComponent<UIInputDisplay>()
                    .Set("_keyName", key)
                    .Set("_settingsMenu", s)
                    .Set("_currentKey", Text("Input" + key + "Text", b.transform));
            }
            // Runs after the tabs, widgets and input buttons all exist.
            s.Fill();
            return s;
        }

        /// <summary>The actions InputKeyManager binds, by the names it knows them by.</summary>
        public static readonly string[] KeyNames = { "ForwardMovement", "BackwardMovement", "LeftMovement", "RightMovement", "UseItem", "PickupItem", "ContinueButton" };
    }
}
