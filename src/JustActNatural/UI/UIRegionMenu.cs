/*
 * Lets the player switch the Photon region used by Bolt. Each of the six buttons passes a
 * two-letter code to ConfigureRegion, which starts the switch coroutine. The coroutine stores the
 * code on the lobby manager, blocks input and shuts Bolt down. It then installs a UDP platform for
 * the new region, restarts Bolt as a client and redraws both menus. RebuildUI colours the button
 * whose code matches the lobby manager's region.
 */
using System.Collections;
using System.Collections.Generic;
using JustActNatural.Networking.Lobby;
using Photon.Bolt;
using TMPro;
using UdpKit.Platform;
using UdpKit.Platform.Photon;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.UI
{
    public class UIRegionMenu : MonoBehaviour
    {
        [SerializeField]
        private UILobbyManager _lobbyManager;

        [SerializeField] private UILobbySessionList _uiLobbySessionList;

        [SerializeField]
        private GameObject _switchingText;
        [SerializeField]
        private GameObject _raycastBlock;

        [SerializeField]
        private Color _defaultColor;
        [SerializeField]
        private Color _selectColor;


        [SerializeField]
        private Button _usaButton;
        [SerializeField]
        private Button _europeButton;
        [SerializeField]
        private Button _russiaButton;
        [SerializeField]
        private Button _australiaButton;
        [SerializeField]
        private Button _japanButton;
        [SerializeField]
        private Button _southamericaButton;

        private void Start()
        {
            _usaButton.onClick.AddListener(() =>
            {
                ConfigureRegion("us");
            });
            _europeButton.onClick.AddListener(() =>
            {
                ConfigureRegion("eu");
            });
            _russiaButton.onClick.AddListener(() =>
            {
                ConfigureRegion("ru");
            });
            _australiaButton.onClick.AddListener(() =>
            {
                ConfigureRegion("au");
            });
            _japanButton.onClick.AddListener(() =>
            {
                ConfigureRegion("jp");
            });
            _southamericaButton.onClick.AddListener(() =>
            {
                ConfigureRegion("sa");
            });
        }

        /// <summary>
        /// Redraws on each enable so the highlight matches a region changed while the menu was
        /// hidden.
        /// </summary>
        private void OnEnable()
        {
            RebuildUI();
        }

        private void OnDisable()
        {
            // Clears the lobby manager's region-change flag whenever the menu closes. Unity also
            // stops a running switch coroutine when this object is deactivated.
            _lobbyManager.IsChangingRegion = false;
        }


        private void RebuildUI()
        {
            //Reset them All

            _usaButton.GetComponent<Image>().color = _defaultColor;
            _europeButton.GetComponent<Image>().color = _defaultColor;
            _russiaButton.GetComponent<Image>().color = _defaultColor;
            _australiaButton.GetComponent<Image>().color = _defaultColor;
            _japanButton.GetComponent<Image>().color = _defaultColor;
            _southamericaButton.GetComponent<Image>().color = _defaultColor;

            //Highlight the Selection

            var currentRegion = _lobbyManager.regionCode;

            // A code not listed here leaves every button in the default colour.
            switch (currentRegion)
            {
                case "us":
                    _usaButton.GetComponent<Image>().color = _selectColor;
                    break;
                case "eu":
                    _europeButton.GetComponent<Image>().color = _selectColor;
                    break;
                case "ru":
                    _russiaButton.GetComponent<Image>().color = _selectColor;
                    break;
                case "au":
                    _australiaButton.GetComponent<Image>().color = _selectColor;
                    break;
                case "jp":
                    _japanButton.GetComponent<Image>().color = _selectColor;
                    break;
                case "sa":
                    _southamericaButton.GetComponent<Image>().color = _selectColor;
                    break;
            }
        }

        IEnumerator ConfigureRegionSequence(string region)
        {
            // The code is stored first so the RebuildUI call at the end highlights the new region.
            _lobbyManager.regionCode = region;

            _raycastBlock.SetActive(true);
            _switchingText.SetActive(true);

            // The raycast block and the disabled buttons keep a second click from starting an
            // overlapping switch.
            _usaButton.interactable = false;
            _europeButton.interactable = false;
            _russiaButton.interactable = false;
            _australiaButton.interactable = false;
            _japanButton.interactable = false;
            _southamericaButton.interactable = false;

            // Fixed three-second waits separate the shutdown, the platform change and the restart;
            // no shutdown callback is awaited.
            BoltNetwork.ShutdownImmediate();

            yield return new WaitForSeconds(3f);

            // The platform must be set before StartClient below so the client connects through the
            // chosen region. The room create and join timeouts are in seconds.
            BoltLauncher.SetUdpPlatform(new PhotonPlatform(new PhotonPlatformConfig
            {
                AppId = "YOUR_PHOTON_APP_ID",
                Region = PhotonRegion.GetRegion(region),
                UsePunchThrough = true,
                RoomCreateTimeout = 10f,
                RoomJoinTimeout = 10f
            }));

            yield return new WaitForSeconds(3f);

            _switchingText.SetActive(false);
            _raycastBlock.SetActive(false);

            _usaButton.interactable = true;
            _europeButton.interactable = true;
            _russiaButton.interactable = true;
            _australiaButton.interactable = true;
            _japanButton.interactable = true;
            _southamericaButton.interactable = true;

            // The session list is redrawn before the client starts, while no sessions from the new
            // region are known yet.
            _uiLobbySessionList.RebuildUI();
            RebuildUI();

            BoltLauncher.StartClient();
        }

        private void ConfigureRegion(string _regionCode)
        {
            StartCoroutine(ConfigureRegionSequence(_regionCode));
        }
    }
}
