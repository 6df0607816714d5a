/*
 * Builds the lobby room: roster, chat and ready toggle, XP bar, profile popup, the host controller
 * with its match-option tabs, and the client controller. The host controller is built first
 * because it also creates the avatar and icon popups on the canvas, which the client buttons later
 * look up by name. The lists of stages, party modes, points sliders and seeker picks are generated
 * from arrays, reflection and a fixed count rather than written out. Each component's Fill runs
 * after its widgets are set.
 */
using System.Collections.Generic;
using System.Linq;
using JustActNatural.Networking.Lobby;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>The lobby panel: roster, ready, chat, the host's match options, profile and customise popups.</summary>
    public static class Room
    {
        /// <summary>
        /// Display names of the party modes, given to LobbyGameModeOption.modeName as written; the
        /// toggle names are derived from them.
        /// </summary>
        static readonly string[] PartyModes =
        {
            "DIAMOND GRAB", "DEATH RACE", "ASSASSINS", "KILL THE KING", "CLOUT CHASERS", "SCAVENGERS", "HEAD HUNTERS",
            "GOOSE ON THE LOOSE", "VAMPIRE",
        };

        public static UILobbySessionRoom Build(Transform panel, Transform canvas, UILobbyManager lobby, NetworkLobbyManager network, UILobbyPopup popup)
        {
            var room = Add<UILobbySessionRoom>("SessionRoom", panel);
            room.data = GameAssets.GameData;
            room.playerListContentTransform = Add<RectTransform>("PlayerList", room.transform);
            room.messagePrefab = Prefabs.ChatEntry();
            room.messageListTransform = Add<RectTransform>("ChatMessages", room.transform);
            room.readyUpToggle = Toggle("ReadyUpToggle", room.transform);
            room.readyUpToggle.gameObject.AddComponent<Image>();
            room.Set("_toggleText", Text("ReadyText", room.readyUpToggle.transform, "READY UP"));
            room.playerCountText = Text("PlayerCountText", room.transform);
            room._morePlayersInfo = Go("MorePlayersInfo", room.transform, false);
            Text("MorePlayersText", room._morePlayersInfo.transform, "Waiting for more players to join...");
            room.itemSelectDisplay = Go("ItemSelectDisplay", room.transform, false);

            // The thresholds are de-duplicated and sorted ascending, so EXP targets 500, 100 and
            // 500 become [100, 500].
            var xp = Add<XPProgressBarDisplay>("ProgressBarDisplay", room.transform, false);
            // The bar's thresholds are the EXP targets of the experience unlocks.
            xp.Set("targetXps", GameAssets.Unlocks.Where(u => u.Condition == UnlockCondition.Experience).Select(u => u.TargetValue).Distinct().OrderBy(v => v).ToArray());
            xp.unlockDisplay = Go("UnlockDisplay", xp.transform, false);
            Text("UnlockText", xp.unlockDisplay.transform, "NEW UNLOCK!");
            xp.Fill();
            room.progressBarDisplay = xp;

            var profile = Add<UIProfilePopup>("ProfilePopup", canvas, false);
            // Named apart from the roster rows' texts, so a test can tell them apart.
            profile.Set("playerName", Text("ProfilePlayerName", profile.transform))
                .Set("playerCountry", Text("ProfilePlayerXP", profile.transform))
                .Set("playerIcon", Add<Image>("ProfilePlayerIcon", profile.transform))
                .Fill();
            // Closing only deactivates the popup; the room holds it both as a GameObject and as
            // the component.
            Button("ProfileCloseButton", profile.transform, () => profile.gameObject.SetActive(false), "CLOSE");
            room.Set("profilePopup", profile.gameObject);
            room.GetPropfilePopup = profile;

            // Host runs before the client controller's buttons are made, and it is Host that
            // creates the AvatarSelect and IconSelect popups under the canvas.
            var host = Host(room.transform, network, popup, room, canvas);
            room.lobbyGameController = host.gameObject;
            room.clientGameController = Go("ClientGameController", room.transform, false);
            Text("WaitingForHostText", room.clientGameController.transform, "Waiting for the host to start");
            // These buttons look for the popups by name among the canvas's direct children at
            // click time. The names must therefore match those given in Customise, and a failed
            // lookup throws on click.
            Button("AvatarSelectButton", room.clientGameController.transform, () => canvas.Find("AvatarSelect").gameObject.SetActive(true), "CUSTOMISE");
            Button("IconOptionsButton", room.clientGameController.transform, () => canvas.Find("IconSelect").gameObject.SetActive(true), "ICON");
            var clientChat = room.clientGameController.transform;
            room.chatInputField = (TMP_InputField)Ui(typeof(TMP_InputField), "ChatInputField", room.transform);
            room.chatEventButton = Button("ChatSendButton", room.transform, "SEND");
            room.chatBoxImage = Add<Image>("ChatBox", room.transform);
            // Runs after every field of the room, including the host and client controllers, is
            // assigned.
            room.Fill();
            return room;
        }

        static LobbyGameController Host(Transform parent, NetworkLobbyManager network, UILobbyPopup popup, UILobbySessionRoom room, Transform canvas)
        {
            var c = Add<LobbyGameController>("LobbyGameController", parent, false);
            var t = c.transform;
            c.lobbyManager = network;
            c.popupUI = popup;
            c.lobbySessionRoom = room;
            // Unlike the main menu's host selector, this list keeps ModeList's own order, without
            // the swap.
            c.gameModes = GameAssets.ModeList(true);
            c.diamondGrabGameModeData = GameAssets.Mode(GameModeData.GameModeType.DIAMONDGRAB);
            c.roomCodeText = Text("RoomCodeText", t, "PUBLIC");
            c.passwordCopyButton = Button("PasswordCopyButton", t, "COPY");
            c.startButton = Button("StartButton", t, "START");
            c.chatBox = Go("ChatBoxDisplay", t);
            c.premiumOnlyDisplay = Go("LobbyPremiumOnlyDisplay", t, false);
            Text("LobbyPremiumOnlyText", c.premiumOnlyDisplay.transform, "Premium content is turned off");
            c.Set("_navigationBackButton", Go("NavigationBack", t));
            c.Set("_openOptionsMaster", Button("MatchOptionsButton", t, "MATCH OPTIONS"));

            // The avatar and icon popups are built here, once per room, directly under the canvas.
            var avatar = Customise.Avatar(canvas);
            var icons = Customise.Icons(canvas);
            c.avatarSelectButton = Button("AvatarSelectButton", t, () => avatar.gameObject.SetActive(true), "CUSTOMISE").gameObject;
            c.iconOptionsButton = Button("IconOptionsButton", t, () => icons.gameObject.SetActive(true), "ICON").gameObject;

            // The options master starts hidden; inside it only the game tab is created active.
            var master = Go("OptionsMaster", t, false);
            c.Set("_optionsMaster", master);
            var m = master.transform;
            c.Set("_panelGameButton", TabButton("PanelGameButton", m, "GAME"))
                .Set("_panelStagesButton", TabButton("PanelStagesButton", m, "STAGES"))
                .Set("_panelModesButton", TabButton("PanelModesButton", m, "PARTY MODES"))
                .Set("_panelExtraButton", TabButton("PanelExtraButton", m, "EXTRA"))
                .Set("_panelCloseButton", Button("PanelCloseButton", m, "CLOSE"));

            var game = Go("PanelGame", m).transform;
            // Each slider's default matches its label's starting text: rounds 1 to 10 at 3, round
            // time 30 to 300 at 120, and players 2 to 8 at 8.
            c.Set("_panelGame", game.gameObject)
                .Set("_privateGameToggle", Toggle("PrivateGameToggle", game))
                .Set("_gamemodeLeftButton", Button("GamemodeLeftButton", game, "<"))
                .Set("_currentGameModeText", Text("CurrentGameModeText", game))
                .Set("_gamemodeRightButton", Button("GamemodeRightButton", game, ">"))
                .Set("_gameModeInfoDesc", Text("GameModeInfoDesc", game))
                .Set("_gameModeInfoLogo", Add<Image>("GameModeInfoLogo", game))
                .Set("_maxRoundsSlider", Slider("MaxRoundsSlider", game, 1, 10, 3))
                .Set("_maxRoundsText", Text("MaxRoundsText", game, "3"))
                .Set("_roundTimeSlider", Slider("RoundTimeSlider", game, 30, 300, 120))
                .Set("_roundTimeText", Text("RoundTimeText", game, "120"))
                .Set("_maxPlayersSlider", Slider("MaxPlayersSlider", game, 2, 8, 8))
                .Set("_maxPlayersText", Text("MaxPlayersText", game, "8"));

            var stages = Go("PanelStages", m, false).transform;
            c.Set("_panelStages", stages.gameObject);
            var stageToggles = new List<Toggle>();
            for (int i = 0; i < MainMenu.Stages.Length; i++)
            {
                // Substring(2) strips the U_ prefix, so U_SushiCity becomes the toggle
                // StageSushiCity.
                var toggle = Toggle("Stage" + MainMenu.Stages[i].Substring(2), stages, true);
                var item = toggle.gameObject.AddComponent<LobbyStageItem>();
                item.sceneName = MainMenu.Stages[i];
                // Indices 2 and up, Space Ship and Stink City, are marked premium, and the first
                // two stages are free; this relies on Stages keeping that order.
                item.isPremiumStage = i >= 2;
                Text("StageName", toggle.transform, MainMenu.StageTitles[i]);
                stageToggles.Add(toggle);
            }
            c.Set("_stageOptions", stageToggles);

            var modes = Go("PanelModes", m, false).transform;
            c.Set("_panelModes", modes.gameObject);
            foreach (var name in PartyModes)
            {
                // Each word is title-cased and the words are joined, so GOOSE ON THE LOOSE gives
                // PartyGooseOnTheLoose. A doubled space would give an empty word and make w[0]
                // throw.
                var toggle = Toggle("Party" + string.Concat(name.Split(' ').Select(w => w[0] + w.Substring(1).ToLowerInvariant())), modes, true);
                var option = toggle.gameObject.AddComponent<LobbyGameModeOption>();
                option.modeName = name;
                option.myToggle = toggle;
                option.graphic = toggle.gameObject.AddComponent<Image>();
                c.partyGameModeOptions.Add(toggle);
            }

            var extra = Go("PanelExtra", m, false).transform;
            c.Set("_panelExtra", extra.gameObject);
            var more = Add<UIMatchOptionsAdditional>("MatchOptionsAdditional", extra);
            more.seekerAmmoSlider = Slider("SeekerAmmoSlider", more.transform, 1, 20, 5);
            more.extraNPCsSlider = Slider("ExtraNPCsSlider", more.transform, 0, 30, 0);
            // Every public Slider field whose name starts with pointsSlider gets a slider from -10
            // to 20 at 0, named through NameOf. Any field of that shape gets its slider with no
            // edit here.
            foreach (var f in typeof(UIMatchOptionsAdditional).GetFields().Where(f => f.FieldType == typeof(Slider) && f.Name.StartsWith("pointsSlider")))
            {
                f.SetValue(more, Slider(NameOf(f.Name), more.transform, -10, 20, 0));
            }
            more.seekerAssignPanel = Go("SeekerAssignPanel", more.transform);
            // The host's seeker pick: 0 leaves it random, else the player's index (the host is 1).
            for (int i = 0; i <= 8; i++)
            {
                // Index 0 is the random choice and the only one passed true. Indices 1 to 8 give
                // SeekerPlayer1 to SeekerPlayer8, matching the 8-player maximum above.
                var pick = Toggle(i == 0 ? "SeekerRandom" : "SeekerPlayer" + i, more.seekerAssignPanel.transform, i == 0);
                var option = pick.gameObject.AddComponent<UISeekerPlayerOption>();
                option.choiceindex = i;
                option.serverLobbyController = c;
                option.myNameDisplay = Text("SeekerChoiceText", pick.transform, i == 0 ? "RANDOM" : "PLAYER " + i);
            }
            // The extra options fill before the controller, whose Fill then runs with every tab in
            // place.
            more.Fill();
            c.Fill();
            return c;
        }

        /// <summary>A tab button whose label is on the button itself (the lobby colours the active tab's text).</summary>
        static Button TabButton(string name, Transform parent, string label)
        {
            var b = Button(name, parent);
            b.gameObject.AddComponent<TextMeshProUGUI>().text = label;
            return b;
        }
    }
}
