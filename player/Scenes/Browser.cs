/*
 * Builds the lobby session browser under a panel and returns its UILobbySessionList. The list is
 * linked to both lobby managers. Its region and filter menus, join-random prompts, started-match
 * and please-wait prompts, join button and search and code fields are added as children and wired
 * into fields, many of them private ones set by name. Each sub-menu is filled after its references
 * are set, and the list itself is filled last.
 */
using JustActNatural.Networking.Lobby;
using JustActNatural.UI;
using UnityEngine;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>The session browser: list, search, code, random join, region and filter menus.</summary>
    public static class Browser
    {
        public static UILobbySessionList Build(Transform panel, UILobbyManager lobby, NetworkLobbyManager network)
        {
            var list = Add<UILobbySessionList>("SessionList", panel);
            list.networkLobbyManager = network;
            list.uiLobbyManager = lobby;
            list.serverListRect = Add<RectTransform>("ServerList", list.transform);
            list.serverEntryPrefab = Prefabs.SessionEntry();
            list.noServersFound = Go("NoServersFound", list.transform);
            Text("NoServersText", list.noServersFound.transform, "No lobbies found");
            list.Set("_headerReturn", Go("HeaderReturn", list.transform));

            var region = Add<UIRegionMenu>("RegionMenu", list.transform, false);
            // Both references are set before Fill, so Fill can use them.
            region.Set("_lobbyManager", lobby).Set("_uiLobbySessionList", list).Fill();
            list.Set("_regionMenu", region.gameObject)
                .Set("_regionSaveButton", Button("RegionSaveButton", region.transform, "SAVE"));

            var filter = Add<UIFilterMenu>("FilterMenu", list.transform, false);
            filter.Set("_lobbySessionList", list).Fill();
            // Passing true includes inactive children, so every filter toggle starts on even
            // though the menu is hidden.
            foreach (var t in filter.GetComponentsInChildren<UnityEngine.UI.Toggle>(true))
            {
                t.isOn = true;
            }
            list.Set("_filterMenu", filter.gameObject)
                .Set("_filterSaveButton", Button("FilterSaveButton", filter.transform, "SAVE"));

            var confirm = Go("JoinRandomSessionConfirm", list.transform, false);
            Text("JoinRandomText", confirm.transform, "Join a random lobby?");
            list.Set("_joinRandomSessionConfirm", confirm)
                .Set("_randomSessionConfirm", Button("RandomSessionConfirm", confirm.transform, "JOIN"));
            var joining = Go("JoiningRandomSession", list.transform, false);
            Text("JoiningText", joining.transform, "Joining a random lobby...");
            list.Set("_joiningRandomSession", joining);
            // A listed match that has started asks first; joining may wait for a good moment.
            list.joinGameBeta = Go("JoinStartedGame", list.transform, false);
            Text("JoinStartedText", list.joinGameBeta.transform, "This match has started. Join as a spectator?");
            Button("JoinStartedConfirm", list.joinGameBeta.transform, list.ConfirmJoinGame, "JOIN");
            Button("JoinStartedCancel", list.joinGameBeta.transform, () => list.joinGameBeta.SetActive(false), "CANCEL");
            list.pleaseWaitToJoinDisplay = Go("PleaseWaitToJoin", list.transform, false);
            Text("PleaseWaitText", list.pleaseWaitToJoinDisplay.transform, "Waiting for a good time to join...");
            Button("PleaseWaitCancel", list.pleaseWaitToJoinDisplay.transform, list.CancelConnectionAttempt, "CANCEL");
            // The field name "_roomJoinButtonn" is used as it stands. The button is read back
            // through Get and hidden at start.
            list.Set("_roomJoinButtonn", Button("RoomJoinButton", list.transform, "JOIN"));
            ((Component)list.Get("_roomJoinButtonn")).gameObject.SetActive(false);
            // Both fields are created as TMP input fields through the general Ui helper.
            list.Set("_searchSession", Ui(typeof(TMPro.TMP_InputField), "SearchSession", list.transform))
                .Set("_roomCode", Ui(typeof(TMPro.TMP_InputField), "RoomCode", list.transform));
            // Runs after all references are set.
            list.Fill();
            return list;
        }
    }
}
