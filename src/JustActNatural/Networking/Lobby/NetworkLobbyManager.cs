/*
 * Runs the Photon Bolt side of the lobby: starting a host session, joining public or code-locked
 * sessions as a client, and turning connection and shutdown events into lobby UI changes. After
 * Bolt starts, BoltStartDone decides the path. A server looks up its public IP, then publishes a
 * session whose properties carry the room code. A client joins by filter or opens the session
 * browser. _disconnectReason is set by whichever refusal, failure or shutdown callback runs first
 * or last, and is shown once when shutdown completes. isQuickSearch makes a failed quick join end
 * in hosting a new lobby instead of showing an error.
 */
using Photon.Bolt;
using Photon.Bolt.Matchmaking;
using System.Collections;
using UdpKit;
using UnityEngine;
using UnityEngine.Networking;

namespace JustActNatural.Networking.Lobby
{
    public class NetworkLobbyManager : GlobalEventListener
    {
        private string _ip = "";
        /// <summary>
        /// Message shown in a popup once shutdown finishes; later callbacks can overwrite it, and
        /// it is cleared after display.
        /// </summary>
        private string _disconnectReason;

        public UILobbyManager uIManager;
        public UILobbySessionRoom sessionRoom;
        public bool isPrivateGame = false;
        public bool isPrivateSearch = false;
        public bool isQuickSearch = false;

        public string roomCode;
        public string currentRegion;



        /// <summary>
        /// Runs after each local scene load; only an EndMatchToken triggers the lobby return, but
        /// the NPC cleanup runs on every load.
        /// </summary>
        public override void SceneLoadLocalDone(string scene, IProtocolToken token)
        {
            if (token is EndMatchToken)
            {
                EndMatchToken endMatchToken = token as EndMatchToken;

                currentRegion = GetCurrentRegion();
                if (endMatchToken.returnToLobby == true)
                {
                    GameObject.Find("Canvas").GetComponent<UILobbyManager>().ReturnToLobby();
                    Camera.main.GetComponent<TitleScreenCameraManager>().ReturningToLobby = true;
                }

            }

            DestroyNPCsBackup();
        }

        /// <summary>
        /// Only the server destroys, and only objects tagged NPC that also carry an
        /// NPCEntityController; on clients the loop finds them but does nothing.
        /// </summary>
        private void DestroyNPCsBackup()
        {
            GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
            foreach (GameObject npc in npcs)
            {
                if (npc.GetComponent<NPCEntityController>() != null && BoltNetwork.IsServer)
                {
                    BoltNetwork.Destroy(npc);
                }
            }
        }


        public override void BoltStartDone()
        {
            currentRegion = GetCurrentRegion();


            // The host path returns here, so none of the client join logic below runs on a server.
            if (BoltNetwork.IsServer)
            {
                StartCoroutine(GetIPAddress());
                return;
            }


            // Private search wins over quick search if both flags are set. The private filter
            // matches sessions whose Password equals the room code.
            if (isPrivateSearch == true)
            {
                UdpSessionFilter filter = new UdpSessionFilter();
                filter.FillMode = UdpSessionFillMode.Random;
                filter.Add("Password", roomCode);
                BoltMatchmaking.JoinRandomSession(filter);
                
            } else if (isQuickSearch == true)
            {
                UdpSessionFilter filter = new UdpSessionFilter();
                filter.FillMode = UdpSessionFillMode.Random;
                // An empty Password filter only matches sessions created without a code, so quick
                // search never lands in a private room.
                filter.Add("Password", "");
                BoltMatchmaking.JoinRandomSession(filter);
            } else
            {
                uIManager.ShowSessionBrowser();
            }
        }

        private IEnumerator GetIPAddress()
        {
            using (UnityWebRequest www = UnityWebRequest.Get("http://checkip.dyndns.org"))
            {
                yield return www.SendWebRequest();

                if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    string myIPFull = www.downloadHandler.text;
                    // Takes the text after the first ':', drops its first character (the space
                    // after the colon), and cuts at the first '<' to strip trailing markup.
                    string myIP = myIPFull.Split(':')[1].Substring(1).Split('<')[0];
                    _ip = myIP;
                }
            }

            // The session is created whether or not the lookup succeeded; on failure _ip keeps its
            // earlier value, which starts as empty.
            yield return new WaitForSeconds(.3f);
            string name = DataManager.Instance.steamName;
            // Privacy is carried only by the Password property, which clients filter on; the
            // Private property is written as 0 either way.
            string password = isPrivateGame ? GenerateRoomPassword() : "";
            int isPremium = (DataManager.Instance.data.isPremiumBuild == true) ? 1 : 0;

            PhotonRoomProperties roomProperties = new PhotonRoomProperties();

            roomProperties.IsOpen = true;
            roomProperties.IsVisible = true;
            roomProperties.AddRoomProperty("Private", 0);
            roomProperties.AddRoomProperty("Started", 0);
            roomProperties.AddRoomProperty("MaxPlayers", 8);
            roomProperties.AddRoomProperty("Password", password);
            roomProperties.AddRoomProperty("GameBuild", DataManager.Instance.data.currentBuildIndex);
            roomProperties.AddRoomProperty("RoundOf", 0);
            roomProperties.AddRoomProperty("RoundTo", 0);
            roomProperties.AddRoomProperty("GameMode", NetworkGameManager.Instance.currentGameMode.gameModeName);
            roomProperties.AddRoomProperty("isPremium", isPremium);
            roomProperties.AddRoomProperty("IPAddress", _ip);
            roomProperties.AddRoomProperty("GoodTimeToJoin", 0);
            BoltMatchmaking.CreateSession(sessionName: name, token: roomProperties);
            Singleton<QuatazaLogger>.Instance.Log("Creating Session", QuatazaLog.Network);
        }

        public override void Connected(BoltConnection connection)
        {
            if (BoltNetwork.IsClient)
            {
                Singleton<QuatazaLogger>.Instance.Log("Connected to session", QuatazaLog.Network);
                isQuickSearch = false;

                // CurrentSession is cast to the Photon session type to read the host's custom room
                // properties.
                var photonSession = BoltMatchmaking.CurrentSession as UdpKit.Platform.Photon.PhotonSession;


                // Properties are compared via ToString because Started was stored as the integer
                // 0. If the match has already started, no lobby UI is opened here.
                if (photonSession.Properties["Started"].ToString() == "0")
                {
                    uIManager.ClientConnectedUIHandler(false);
                   
                }
            }
        }


        /// <summary>
        /// While Bolt is still running, this is a remote peer leaving, so only its bookkeeping is
        /// removed. Otherwise this side lost its own connection and Bolt is shut down.
        /// </summary>
        public override void Disconnected(BoltConnection connection)
        {
            if (BoltNetwork.IsConnected)
            {
                // Connection entries are matched by playerIndex against the Bolt connection id,
                // the same id used as the players key below.
                ConnectionMeta corpseConnect = Singleton<ConnectionManager>.Instance.connections.Find(x => x.playerIndex == connection.ConnectionId);
                Singleton<ConnectionManager>.Instance.connections.Remove(corpseConnect);
                Singleton<ConnectionManager>.Instance.players.Remove((int)connection.ConnectionId);

                // A kick sends a DisconnectProtocolToken whose reason is kept here for the
                // shutdown popup.
                DisconnectProtocolToken disconnectToken = connection.DisconnectToken as DisconnectProtocolToken;
                if (disconnectToken != null)
                {
                    _disconnectReason = disconnectToken.disconnectReason;

                }
                return;
            }
            BoltNetwork.Shutdown();

        }


        /// <summary>
        /// Reads the Photon region code from matchmaking metadata and returns its display name; a
        /// missing key, missing metadata or unknown code gives "ERROR". As a side effect the raw
        /// code, possibly empty, is copied to uIManager.regionCode. For example "usw" stores "usw"
        /// and returns "USA WEST".
        /// </summary>
        public string GetCurrentRegion()
        {
            string region = "";
            if (BoltMatchmaking.CurrentMetadata != null)
                if (BoltMatchmaking.CurrentMetadata.ContainsKey("Region"))
                    region = BoltMatchmaking.CurrentMetadata["Region"] as string;

            string currentRegion = region switch
            {
                "asia" => "ASIA",
                "au" => "AUSTRALIA",
                "cae" => "CANADA",
                "cn" => "CHINA",
                "eu" => "EUROPE",
                "in" => "INDIA",
                "jp" => "JAPAN",
                "sa" => "SOUTH AMERICA",
                "kr" => "South Korea",
                "us" => "USA",
                "usw" => "USA WEST",
                "ru" => "RUSSIA",
                _ => "ERROR",
            };


            uIManager.regionCode = region;
            return currentRegion;
        }

        public override void SessionCreatedOrUpdated(UdpSession session)
        {
            uIManager.SessionCreatedUIHandler();
        }

        public override void SessionCreationFailed(UdpSession session, UdpSessionError errorReason)
        {
            Singleton<QuatazaLogger>.Instance.Log("Session Creation Failed: " + errorReason.ToString(), QuatazaLog.Network);

        }

        /// <summary>
        /// Server-side gate: when the lobby is marked full the request is refused, which reaches
        /// the client as ConnectRefused.
        /// </summary>
        public override void ConnectRequest(UdpEndPoint endpoint, IProtocolToken token)
        {
            Singleton<QuatazaLogger>.Instance.Log("Connection Request: " + endpoint.Address.ToString(), QuatazaLog.Network);
            if (sessionRoom.sessionIsFull)
            {
                BoltNetwork.Refuse(endpoint);
                return;
            }
            BoltNetwork.Accept(endpoint);

        }

        public override void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token)
        {
            // During quick search no message is set, so the shutdown callback starts a hosted
            // lobby instead of showing "Room is full".
            if (isQuickSearch == false)
                _disconnectReason = "Cannot Join: \n Room is full";

            Singleton<QuatazaLogger>.Instance.Log("Connection Refused: Room is full", QuatazaLog.Network);
            BoltLauncher.Shutdown();
        }

        public override void SessionConnectFailed(UdpSession session, IProtocolToken token, UdpSessionError error)
        {
            Singleton<QuatazaLogger>.Instance.Log("Session Connect Failed", QuatazaLog.Network);
            BoltLauncher.Shutdown();
            // Only a missing session during a code search gets a specific message; other errors
            // fall through with whatever reason was already set.
            if(isQuickSearch == false && error == UdpSessionError.DoesNotExist)
                _disconnectReason = "Can't find a room with that code. \n<size=70>Are you in the correct region?";
        }

        public override void EntityAttached(BoltEntity entity)
        {
            // Entities this peer owns are skipped here; only other players' lobby entities are
            // added to the room list.
            if (!entity.IsOwner)
                sessionRoom.AddPlayer(entity.GetComponent<PlayerLobbyEntity>());
        }

        public override void EntityDetached(BoltEntity entity)
        {
            sessionRoom.RemovePlayer(entity.GetComponent<PlayerLobbyEntity>());
        }

        public override void BoltShutdownBegin(AddCallback registerDoneCallback, UdpConnectionDisconnectReason disconnectReason)
        {
            // Timeout and CCU-limit reasons override any message set earlier in the same
            // disconnect.
            if (disconnectReason == UdpConnectionDisconnectReason.Timeout)
            {
                _disconnectReason = "Connection Error: Timeout " +
                    "\n <size=30>(This can be caused by a choppy/unstable internet connection. If you think your connection is stable, please let the devs know you ran into this error on discord.)";
            } else if (disconnectReason == UdpConnectionDisconnectReason.MaxCcuExceeded)
            {
                _disconnectReason = "Connection Error: Servers are full " +
                   "\n <size=30>(Please let the devs know you ran into this error on Discord)";
            }

            // A region change also shuts Bolt down; returning before registering the callback
            // skips the reset, popup and quick-match fallback.
            if (uIManager.IsChangingRegion)
                return;

            if (!uIManager.popupUI.isActiveAndEnabled)
                uIManager.LoadingUI("DISCONNECTING...", "Disconnecting");

            // This runs once Bolt has fully shut down, so the UI reset or new host start happens
            // only after the old session is gone.
            registerDoneCallback(() =>
            {
                if (!isQuickSearch)
                {
                    uIManager.ResetUI();

                    if (_disconnectReason != null)
                        uIManager.popupUI.ShowPopup(_disconnectReason, true, 2.5f);

                    _disconnectReason = null;
                }
                else
                {
                    StartCoroutine(Delay());
                }
                  
            });
        }

        /// <summary>
        /// Waits a second after shutdown, then starts hosting a quick-match lobby and clears the
        /// flag so the next shutdown behaves normally.
        /// </summary>
        private IEnumerator Delay()
        {
            yield return new WaitForSeconds(1);
            uIManager.quickMatchLobbyCreation = true;
            uIManager.StartServerEventHandler();
            isQuickSearch = false;
        }

        /// <summary>
        /// Makes 5 characters, each drawn from 36 values: 0 to 25 map to 'A' to 'Z' (65 + charValue), and
        /// 26 to 35 map to '0' to '9'. This gives 36^5, or 60,466,176 codes. Uniqueness is not
        /// checked.
        /// </summary>
        private string GenerateRoomPassword()
        {
            string password = "";
            for (int i = 0; i < 5; i++)
            {
                int charValue = UnityEngine.Random.Range(0, 36);
                if (charValue < 26)
                {
                    password += ((char)(charValue + 65)).ToString();
                }
                else
                {
                    password += (charValue - 26).ToString();
                }
            }

            return password;
        }


        public void JoinRandomSession()
        {
            UdpSessionFilter filter = new UdpSessionFilter();
            filter.FillMode = UdpSessionFillMode.Random;
            filter.Add("Password", "");
            BoltMatchmaking.JoinRandomSession(filter);
        }

        public void JoinPrivateSession(string code)
        {
            // Upper-casing matches the generated codes, which use only capital letters and digits.
            roomCode = code.ToUpper();
            isPrivateSearch = true;

            UdpSessionFilter filter = new UdpSessionFilter();
            filter.FillMode = UdpSessionFillMode.Random;
            filter.Add("Password", roomCode);
            BoltMatchmaking.JoinRandomSession(filter);
        }
    }
}
