/*
 * One row in the scoreboard or kick list. PopulateEntry copies the icon, name, score and role from
 * the player's networked state and, when requested, shows a kick button that disconnects that
 * player's connection with a reason token.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Photon.Bolt;
using UdpKit;
using JustActNatural.Networking;

namespace JustActNatural.UI
{
    public class UIScoreboardEntry : MonoBehaviour
    {
        [SerializeField] private Image _playerIcon;
        [SerializeField] private TextMeshProUGUI _playerName;
        [SerializeField] private TextMeshProUGUI _playerScore;
        [SerializeField] private TextMeshProUGUI _playerState;

        [SerializeField] private Color _aliveColor;
        [SerializeField] private Color _deadColor;
        
        public Button kickButton;

        public void PopulateEntry(PlayerEntityController player, bool _isForKickDisplay = false)
        {
            _playerIcon.sprite = DataManager.Instance.FindIcon(player.state.PlayerIconIndex);
            _playerName.text = player.state.PlayerName;
            _playerScore.text = player.state.PlayerScore + "pts";

            // Role precedence is seeker, then goose, then dead or alive.
            if (player.state.PlayerIsSeeker)
            {
                _playerState.text = "<color=grey>SEEKER";
            }
            else if (player.state.PlayerIsGoose)
            {
                _playerState.text = "<color=red>GOOSE";
            }
            else
            {
                _playerState.text = player.state.PlayerIsDead ? "<color=red>DEAD" : "ALIVE";
            }

            if (_isForKickDisplay)
            {
                kickButton.gameObject.SetActive(true);

                // A listener is added on each call, which suits rows that are instantiated fresh,
                // as both shown lists do.
                kickButton.onClick.AddListener(() =>
                {
                    KickPlayer(player.entity);
                });
            }
        }

        void KickPlayer(BoltEntity entity)
        {
            // Source is the connection the entity arrived from, which is why the kick list offers
            // this only for entities this peer does not own.
            BoltConnection connection = entity.Source;
            DisconnectProtocolToken token = new DisconnectProtocolToken();
            // The reason text travels inside the disconnect token to the kicked client.
            token.disconnectReason = "You have been kicked from lobby";
            connection.Disconnect(token, UdpConnectionDisconnectReason.Disconnected);
        }
    }
}
