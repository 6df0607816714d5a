/*
 * Builds the preload scene: the save-data, logging, data, sound, connection, options, achievement
 * and network game managers, then the loading canvas. Objects built earlier are handed to later
 * ones, so the order matters. The persistence manager goes to the logger, the DataManager object
 * hosts the Steam and achievement components, and the loading UI manager goes to the
 * PreloadManager created last.
 */
using System.Linq;
using HeathenEngineering.SteamworksIntegration;
using JustActNatural.Core;
using JustActNatural.Networking;
using JustActNatural.UI;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>
    /// U_Preload: the managers that live across scenes, and the loading bar.
    /// </summary>
    public static class Preload
    {
        public static void Build()
        {
            // Saves go to "save.json" under the "default" profile id.
            var persistence = Add<DataPersistenceManager>("DataPersistenceManager")
                .Set("_fileName", "save.json")
                .Set("_selectedProfileId", "default");

            Add<QuatazaLogger>("QuatazaLogger").Set("_dataManager", persistence);

            var dataObject = Go("DataManager");
            var data = dataObject.AddComponent<DataManager>();
            data.data = GameAssets.GameData;
            var stb = dataObject.AddComponent<SteamworksBehaviour>();
            // The Steam behaviour is added disabled and then handed to the data manager.
            stb.enabled = false;
            // The data manager gets every mode from ModeList(false) except Diamond Grab, along
            // with a freshly created DLC object.
            data.Set("_unlocks", GameAssets.Unlocks.ToList())
                .Set("_gameModes", GameAssets.ModeList(false).Where(m => m.gameMode != GameModeData.GameModeType.DIAMONDGRAB).ToList())
                .Set("_stb", stb)
                .Set("_steamAchievements", dataObject.AddComponent<SteamAchievementHandler>())
                .Set("_dlc", ScriptableObject.CreateInstance<DownloadableContentObject>())
                .Set("_steamVIPData", GameAssets.Vips);

            Add<SoundManager>("SoundManager").Fill();
            Add<ConnectionManager>("ConnectionManager");
            // The scene keeps the party rounds' next-mode pick on (selection method 1).
            Add<NetworkOptionsManager>("NetworkOptionsManager").partyModeSelectionMethod = 1;
            // The achievement manager is parented to the data object rather than to the scene
            // root.
            Add<AchievementManager>("AchievementManager", dataObject.transform);

            var game = Add<NetworkGameManager>("NetworkGameManager");
            // Diamond Grab is the current mode before any other is chosen.
            game.currentGameMode = GameAssets.Mode(GameModeData.GameModeType.DIAMONDGRAB);
            game.UIgameManagerPrefab = Prefabs.UIGameManager();
            game.matchBonusManagerPrefab = Prefabs.MatchBonusManager();
            var disconnectCanvas = Add<Canvas>("DisconnectCanvas", game.transform);
            var disconnect = Add<UIDisconnectManager>("DisconnectDisplay", disconnectCanvas.transform, false);
            disconnect.reasonDisplay = Text("ReasonDisplay", disconnect.transform);
            game.Set("_disconnectManager", disconnect);

            var canvas = Add<Canvas>("Canvas");
            var ui = canvas.gameObject.AddComponent<PreloadUIManager>();
            // The loading slider runs from 0 to 100 and starts at 0.
            ui.Set("_progressSlider", Slider("ProgressSlider", canvas.transform, 0, 100, 0, false))
                .Set("_buildVersion", Text("BuildVersion", canvas.transform));

            Add<PreloadManager>("PreloadManager").Set("_uiManager", ui);
        }
    }
}
