/*
 * Assembles the title screen from code around a canvas that carries the UILobbyManager, into which
 * every panel, button and popup is wired. It also makes the title camera with its fixed anchor
 * points, a stage manager and floor, and the network lobby manager. The panels are created first
 * and collected into one list. The nav bar, main, online and host widgets, the popups and the
 * helper displays are then attached to those panels and to the lobby's fields. The session browser
 * and room come last because they need the lobby, network manager and popup already made, and
 * lobby.Fill runs after every field is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using JustActNatural;
using JustActNatural.Core;
using JustActNatural.Networking;
using JustActNatural.Networking.Lobby;
using JustActNatural.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>
    /// U_MainMenu: the title screen, its panels, the session browser and the lobby.
    /// </summary>
    public static class MainMenu
    {
        /// <summary>The stages the lobby offers (LobbyStageItem.sceneName); each is also a scene per mode suffix.</summary>
        public static readonly string[] Stages = { "U_IceCreamBeach", "U_SushiCity", "U_SpaceShip", "U_StinkCity" };
        /// <summary>
        /// Display titles that pair with Stages by index, so both arrays must keep the same order
        /// and length; Room reads them together by index.
        /// </summary>
        public static readonly string[] StageTitles = { "Ice Cream Beach", "Sushi City", "Space Ship", "Stink City" };

        /// <summary>
        /// Creates a panel under the canvas, active only when its code is "Panel_Main Menu". It
        /// records the panel's code and the code of the panel to go back to, then appends it to the
        /// shared list that becomes lobby.panels.
        /// </summary>
        static UIPanel Panel(Transform canvas, string code, string previous, List<UIPanel> panels)
        {
            var panel = Add<UIPanel>(code, canvas, code == "Panel_Main Menu");
            panel.gameObject.AddComponent<Animator>();
            panel.panelCode = code;
            panel.previousPanelCode = previous;
            panels.Add(panel);
            return panel;
        }

        public static void Build()
        {
            var canvasObject = Go("Canvas");
            canvasObject.AddComponent<Canvas>();
            var canvas = canvasObject.transform;
            var lobby = canvasObject.AddComponent<UILobbyManager>();

            var camera = Add<Camera>("Main Camera", null);
            camera.gameObject.tag = "MainCamera";
            // The camera starts at the same point as TitleCamPos, so the first frame already shows
            // the title view.
            camera.transform.position = new Vector3(0, 3, -10);
            var cameraManager = camera.gameObject.AddComponent<TitleScreenCameraManager>();
            cameraManager.Set("mainCam", camera);
            cameraManager.titleCamPos = Go("TitleCamPos", new Vector3(0, 3, -10)).transform;
            cameraManager.titleCamView = Go("TitleCamView", new Vector3(0, 1, 0)).transform;
            cameraManager.lobbyCamPos = Go("LobbyCamPos", new Vector3(19, 2, -8)).transform;
            cameraManager.lobbyCamViewPos = Go("LobbyCamViewPos", new Vector3(19, 1, -2)).transform;
            cameraManager._cameraAnimator = camera.gameObject.AddComponent<Animation>();
            cameraManager.uILobbyManager = lobby;

            Stage.Manager("StageManager", GameAssets.Mode(GameModeData.GameModeType.DIAMONDGRAB), 0);
            Stage.Floor(new Vector3(10, -0.5f, 0), new Vector3(60, 1, 40));

            var network = Add<NetworkLobbyManager>("NetworkLobbyManager");
            // The network manager and the UI lobby manager reference each other, so both
            // assignments are needed before either is used.
            network.uIManager = lobby;
            lobby.lobbyManager = network;

            var panels = new List<UIPanel>();
            // The main panel names itself as its previous panel, so going back from the main menu
            // stays there. The host, browser and lobby panels go back to the online menu, and the
            // rest go back to the main menu.
            var main = Panel(canvas, "Panel_Main Menu", "Panel_Main Menu", panels);
            var online = Panel(canvas, "Panel_Online Menu", "Panel_Main Menu", panels);
            var host = Panel(canvas, "Panel_HostOptions", "Panel_Online Menu", panels);
            var browser = Panel(canvas, "Panel_Public Lobbies", "Panel_Online Menu", panels);
            var room = Panel(canvas, "Panel_Lobby", "Panel_Online Menu", panels);
            var next = Panel(canvas, "Panel_Next Update", "Panel_Main Menu", panels);
            var help = Panel(canvas, "Panel_Help", "Panel_Main Menu", panels);
            lobby.panels = panels;

            // Nav bar: the panel buttons wired in the scene, and the return bar.
            lobby.navBarButtons = Go("NavBarButtons", canvas);
            var nav = lobby.navBarButtons.transform;
            // The play button asks the lobby, by method name, to show the online panel; the string
            // must match the code given to that panel above.
            lobby.navButtonPlay = Button("NavPlayButton", nav, () => lobby.Call("DisplayPanel", "Panel_Online Menu"), "PLAY");
            lobby.navButtonWorkshop = Button("NavWorkshopButton", nav, "CUSTOMISE");
            // This is the main-menu options variant (inMatch false), created hidden and opened
            // only by the button below.
            var options = Menus.Options(canvas, "OptionsMenu", false, false);
            Button("NavOptionsButton", nav, () => options.gameObject.SetActive(true), "OPTIONS");
            // settingsPanel is still unset at this point. The lambda reads it on click, and it is
            // assigned further down, so clicks work once Build has finished.
            Button("NavSettingsButton", nav, () => lobby.settingsPanel.SetActive(true), "SETTINGS");
            lobby.nextUpdateButton = Button("NextUpdateButton", nav, "NEXT UPDATE");
            lobby.helpButton = Button("HelpButton", nav, "HELP");
            lobby.navBarReturns = Go("NavBarReturns", canvas, false);
            lobby.navButtonReturn = Button("ReturnButton", lobby.navBarReturns.transform, "RETURN");
            lobby.titleText = Text("TitleText", canvas);
            lobby.titleText.gameObject.AddComponent<Animator>();

            // Main menu.
            lobby.p_mainPlayButton = Button("MainPlayButton", main.transform, "PLAY");
            Button("QuitButton", main.transform, Application.Quit, "QUIT");
            Button("DiscordButton", main.transform, lobby.OpenDiscord);
            Button("TwitterButton", main.transform, lobby.OpenTwitter);
            Button("TikTokButton", main.transform, lobby.OpenTikTok);
            lobby.premiumOutButton = Button("PremiumOutButton", canvas, lobby.GoToStorePage, "GET PREMIUM");
            lobby.premiumInfoDisplay = Go("PremiumInfoDisplay", canvas, false);
            Text("PremiumInfoText", lobby.premiumInfoDisplay.transform, "Premium unlocks every game mode and stage.");
            Button("StoreButton", lobby.premiumInfoDisplay.transform, lobby.GoToStorePage, "STORE PAGE");
            Button("PremiumCloseButton", lobby.premiumInfoDisplay.transform, () => lobby.premiumInfoDisplay.SetActive(false), "CLOSE");
            var popout = Go("PremiumPopout", canvas).AddComponent<PanelSlideInOut>();
            // The RectTransform is added to the popout's own object before popout.transform is
            // read for the handler, so the slide and the handler are given the same transform.
            popout.Set("_target", popout.gameObject.AddComponent<RectTransform>());
            popout.gameObject.AddComponent<PremiumPopoutHandler>().Set("_target", popout.transform);
            lobby.Set("_premiumPopout", popout);

            // Online menu.
            lobby.p_playHostButton = Button("PlayHostButton", online.transform, "HOST");
            lobby.p_playFindButton = Button("PlayFindButton", online.transform, "FIND");
            lobby.p_quickMatchButton = Button("QuickMatchButton", online.transform, "QUICK MATCH");
            lobby.p_playPrivateCodeField = (TMP_InputField)Ui(typeof(TMP_InputField), "PlayPrivateCodeField", online.transform);
            lobby.p_playFindPrivateButton = Button("PlayFindPrivateButton", online.transform, "JOIN WITH CODE");

            // Host options: the mode to host and public or private.
            var modes = Go("GameModesSelect", host.transform).AddComponent<UIGameModesSelect>();
            // Index 1 is the fallback for a locked choice, so it holds the always-free Diamond Grab.
            var hostModes = GameAssets.ModeList(true);
            (hostModes[0], hostModes[1]) = (hostModes[1], hostModes[0]);
            // The swap needs at least two modes in the list; the reordered list, as an array, is
            // what the mode selector steps through.
            modes.gameModes = hostModes.ToArray();
            modes.rightArrow = Button("ModeRightArrow", modes.transform, ">");
            modes.leftArrow = Button("ModeLeftArrow", modes.transform, "<");
            modes.gameModeIconDisplay = Add<Image>("GameModeIconDisplay", modes.transform);
            modes.gameModeIconDisplay.gameObject.AddComponent<Animator>();
            modes.gameModeDescriptionText = Text("GameModeDescriptionText", modes.transform);
            modes.Set("_premiumOnlyDisplay", Go("PremiumOnlyDisplay", modes.transform, false));
            // The display is read back through Get; if the value is not a GameObject, the label
            // gets a null parent.
            Text("PremiumOnlyText", modes.Get("_premiumOnlyDisplay") is GameObject g ? g.transform : null, "PREMIUM ONLY");
            lobby.gameModesSelectDisplay = modes;
            lobby.p_playHostPublicButton = Button("PlayHostPublicButton", host.transform, "HOST PUBLIC");
            lobby.p_playHostPrivateButton = Button("PlayHostPrivateButton", host.transform, "HOST PRIVATE");

            // Popups.
            var popup = Go("Popup", canvas).AddComponent<UILobbyPopup>();
            popup.container = Go("PopupContainer", popup.transform, false);
            popup.informativeText = Text("PopupText", popup.container.transform);
            popup.popupIcon = Go("PopupIcon", popup.container.transform);
            popup.popupIcon.AddComponent<Animator>();
            lobby.popupUI = popup;
            lobby.connectionHelperPopup = Go("ConnectionHelperPopup", canvas, false);
            lobby.gooo = Go("Gooo", canvas, false);

            var news = Go("NewsManager", canvas).AddComponent<UINewsManager>();
            news.Set("_panelSlide", news.gameObject.AddComponent<PanelSlideInOut>());
            news.Fill();
            lobby.Set("_newsManager", news);

            Add<UINextUpdateCountdown>("NextUpdateCountdown", next.transform).Fill();
            var helpDisplay = Add<UIHelpDisplay>("HelpDisplay", help.transform);
            helpDisplay.mainMenu = Go("HelpMainMenu", helpDisplay.transform);
            helpDisplay.Fill();

            // The settings nav button's lambda depends on this assignment.
            lobby.settingsPanel = Menus.Settings(canvas).gameObject;

            // The browser and room are built only after the lobby, network manager and popup
            // exist. The network manager is then pointed at the same room the lobby keeps.
            lobby.serverList = Browser.Build(browser.transform, lobby, network);
            lobby.serverRoom = Room.Build(room.transform, canvas, lobby, network, popup);
            network.sessionRoom = lobby.serverRoom;
            lobby.cameraManager = cameraManager;

            // Runs last, after every lobby field above is assigned.
            lobby.Fill();
        }
    }
}
