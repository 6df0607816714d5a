/*
 * Shows one player's row in the lobby and keeps it in sync through Bolt state. Attached registers
 * callbacks that redraw name, icon, name card, crown and ready mark on every peer whenever those
 * properties change. Only the owning peer writes the state, filling it from local saved data, so
 * remote copies just display it. The server also gets a kick button on other players' rows. When
 * the row starts, the owner closes the loading screen and spawns its lobby dummy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Photon.Bolt;
using UdpKit;

namespace JustActNatural.Networking.Lobby
{
    public class PlayerLobbyEntity : EntityEventListener<IPlayerLobbyState>
    {
        public TextMeshProUGUI playerName;
        public Toggle bigReadyToggle;
        public Image playerIcon;
        public Image crownIcon;
        public Image background;
        public Button kickButton;

        [SerializeField]
        private GameObject _readyIcon;


        [SerializeField]
        private Button _profileButtonClick;


        [HideInInspector]
        public UILobbySessionRoom sessionRoom;

        private bool _isVIP;


        public override void Attached()
        {
            // These callbacks fire on every peer when the replicated value changes, so remote rows
            // update without extra messages.
            state.AddCallback("IsReady", () =>
            {
                OnReadyState(state.IsReady);
            });

            state.AddCallback("HasCrown", OnCrownShow);

            state.AddCallback("PlayerName", () =>
            {
                // The host suffix is read only when PlayerName changes; a later isHost change
                // alone does not refresh the text.
                playerName.text = state.PlayerName + CheckIfHost;
            });

            state.AddCallback("PlayerIconIndex", () =>
            {
                playerIcon.sprite = Singleton<DataManager>.Instance.FindIcon(state.PlayerIconIndex);
            });

            state.AddCallback("PlayerNameCardIndex", () =>
            {
                background.sprite = Singleton<DataManager>.Instance.FindNameCard(state.PlayerNameCardIndex);
            });


            // Only the owner writes state; other peers receive these values through replication
            // and the callbacks above.
            if (entity.IsOwner)
            {
                if (BoltNetwork.IsServer)
                {
                    state.isHost = true;
                } else
                {
                    state.isHost = false;
                }


                _isVIP = Singleton<DataManager>.Instance.isVIP;

                state.showXPInLobby = !NetworkOptionsManager.Instance.hideXP;
                state.IsReady = false;
                state.PlayerName = Singleton<DataManager>.Instance.steamName;
                state.PlayerIconIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.IconIndex;
                state.PlayerNameCardIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.NameCardIndex;

                // The crown is set when the in-game entity has at least one win, and otherwise
                // cleared only if it was set, which avoids writing an unchanged value.
                if (Singleton<ConnectionManager>.Instance.localEntityController != null && Singleton<ConnectionManager>.Instance.localEntityController.state.Winner >= 1)
                    state.HasCrown = true;
                else
                    if (state.HasCrown == true)
                    state.HasCrown = false;

                state.dataShotsFired = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalShotsFired;
                state.dataGamesPlayed = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalGamesPlayed;
                state.dataTimesDied = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalDeaths;
                state.dataXP = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP;
                state.dataGamesWon = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalGamesWon;
                state.dataBreb = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalBreadEaten;
                state.dataAssassins = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalAssassinsKills;

            }

            // The two events are static, so they must be removed in OnDestroy to stop calls on
            // destroyed rows.
            UIIconOption.OnChangedIcon += UpdateIcon;
            UINameCardOption.OnChangedNmeCard += UpdateIcon;

            // Only the host sees kick buttons, and never on its own row.
            if (BoltNetwork.IsServer && !entity.IsOwner)
            {
                kickButton.gameObject.SetActive(true);
                kickButton.onClick.AddListener(KickPlayer);
            }
              
        }

        private void Start()
        {
            _profileButtonClick.onClick.AddListener(OnProfileClick);
            if (entity.IsOwner)
            {
                NetworkGameManager.Instance.StopLoadingScreen();
                CreateLobbyDummy();
            }
                
        }

        /// <summary>
        /// Returns a rich-text suffix that greys out "Host" after the name, or an empty string for
        /// other players.
        /// </summary>
        private string CheckIfHost
        {
            get
            {
                if (state.isHost)
                {
                    return "<color=grey>   Host";
                }
                else
                {
                    return "";
                }
            }
        }

        void Update()
        {
            // For VIP players the name is rewritten from DataManager every frame.
            if (_isVIP)
            {
                state.PlayerName = Singleton<DataManager>.Instance.GetVIPName();
            }
        }

        public void SetupBigReadyButton()
        {
            if (entity.IsOwner && bigReadyToggle != null)
            {
                bigReadyToggle.onValueChanged.AddListener(OnReadyClicked);
            }
        }

        private void CreateLobbyDummy()
        {
            // x falls in 18 to 20, y is fixed at 0.14, and z falls in -3 to -1, so dummies spread
            // around one spot.
            Vector3 spawnPosition = new Vector3(19 + Random.Range(-1f, 1f), 0.14f, -2f + Random.Range(-1f, 1f));

            TokenPlayerAttach token = new TokenPlayerAttach();
            // The integer overload of Range excludes its upper bound, so mouthID is 0 to 3.
            token.mouthID = UnityEngine.Random.Range(0, 4);

            // The crown id is the win count when it is at least 1, otherwise 0. For example,
            // Winner 2 gives crownID 2.
            if (Singleton<ConnectionManager>.Instance.localEntityController.state.Winner >= 1)
            {
                token.crownID = Singleton<ConnectionManager>.Instance.localEntityController.state.Winner;
            }
            else
            {
                token.crownID = 0;
            }

            token.hairID = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.HatID;
            token.shirtID = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.ShirtID;

            BoltNetwork.Instantiate(BoltPrefabs.P_Entity_LobbyDummy, token, spawnPosition, Quaternion.identity);
        }

        private void OnCrownShow()
        {
            crownIcon.enabled = state.HasCrown;
        }

        private void OnReadyClicked(bool isOn)
        {
            // The toggle's value is ignored; each change simply flips IsReady.
            if (!state.IsReady)
            {
                state.IsReady = true;
            }
            else
            {
                state.IsReady = false;
            }
        }

        private void OnReadyState(bool isReady)
        {
            _readyIcon.SetActive(isReady);
        }

        /// <summary>
        /// Fires on both icon and name card changes. The owner copies both indexes into its lobby
        /// state and the icon into the in-game entity. Every row then redraws its icon sprite.
        /// </summary>
        private void UpdateIcon()
        {
            if (entity.IsOwner)
            {
                Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIconIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.IconIndex;
                state.PlayerIconIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.IconIndex;
                state.PlayerNameCardIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.NameCardIndex;
            }
            playerIcon.sprite = Singleton<DataManager>.Instance.FindIcon(state.PlayerIconIndex);
        }

        private void OnDestroy()
        {
            UIIconOption.OnChangedIcon -= UpdateIcon;
            UINameCardOption.OnChangedNmeCard -= UpdateIcon;
        }

        private void KickPlayer()
        {
            // entity.Source is the connection of the client that owns this row. The token's reason
            // is what that client shows after disconnecting.
            BoltConnection playerConnection = entity.Source;
            DisconnectProtocolToken token = new DisconnectProtocolToken();
            token.disconnectReason = "You have been kicked from lobby";
            playerConnection.Disconnect(token, UdpConnectionDisconnectReason.Disconnected);

            sessionRoom.RemovePlayer(this);
        }

        /// <summary>
        /// Reads only replicated state, so it works for any player's row, not just the local one.
        /// </summary>
        private void OnProfileClick()
        {
            sessionRoom.DisplayProfilePopup();
            sessionRoom.GetPropfilePopup.PopulateProfile(state.PlayerName, state.dataXP.ToString(), state.dataShotsFired, state.dataGamesWon, state.dataTimesDied, state.dataGamesPlayed,
                Singleton<DataManager>.Instance.FindIcon(state.PlayerIconIndex), state.dataBreb, state.dataAssassins);
        }
    }
}
