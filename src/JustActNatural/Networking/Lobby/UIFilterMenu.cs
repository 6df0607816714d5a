/*
 * Turns the lobby filter toggles into entries in the session list's TypeList and FilterList. Each
 * toggle passes a fixed name to a builder, and the builder adds that name if it is absent and
 * removes it if it is present. The default button instead switches on every mode toggle and then
 * sets FilterList to a fixed set of modes.
 */
using InPlainSight.Entity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.Networking.Lobby
{
    public class UIFilterMenu : MonoBehaviour
    {
        [SerializeField] private Toggle      publicLobbyToggle;
        [SerializeField] private Toggle      privateLobbyToggle;
        [SerializeField] private Toggle    allGMToggle;
        [SerializeField] private Toggle partyToggle;
        [SerializeField] private Toggle   dgToggle;
        [SerializeField] private Toggle   asToggle;
        [SerializeField] private Toggle   drToggle;
        [SerializeField] private Toggle   scToggle;
        [SerializeField] private Toggle   ccToggle;
        [SerializeField] private Toggle   kkToggle;
        [SerializeField] private Toggle   hhToggle;
        [SerializeField] private Toggle gooseToggle;

        /// <summary>
        /// Holds the two filter lists that this menu edits.
        /// </summary>
        [SerializeField] private UILobbySessionList _lobbySessionList;
        [SerializeField] private Button _defaultButton;

        #region Filter Lists

        // Start is called before the first frame update
        void Start()
        {
            // Lobby type filters use the names "Public" and "Private".
            publicLobbyToggle.onValueChanged.AddListener((value) => { BuildGameTypeFilter("Public", value); });
            privateLobbyToggle.onValueChanged.AddListener((value) => { BuildGameTypeFilter("Private", value);});

            partyToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Party Mode", value); });
            dgToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Diamond Grab", value); });
            asToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Assassins", value); });
            drToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Death Race", value); });
            scToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Scavengers", value); });
            ccToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Clout Chasers", value); });
            kkToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Kill The King", value); });
            hhToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Head Hunters", value); });
            gooseToggle.onValueChanged.AddListener((value) => { BuildGameModeFilter("Goose on the Loose", value); });
            // Resets the mode filter through the "all" case rather than through a single toggle.
            _defaultButton.onClick.AddListener(() => { BuildGameModeFilter("all", true); });
        }

        /// <summary>
        /// The isOn argument is ignored, so each call just flips the name's membership; the list
        /// only matches the toggle if the two started out matching.
        /// </summary>
        private void BuildGameTypeFilter(string gametype, bool isOn)
        {
            if (_lobbySessionList.TypeList.Contains(gametype))
            {
                _lobbySessionList.TypeList.Remove(gametype);
                return;
            }

            _lobbySessionList.TypeList.Add(gametype);
        }


        private void BuildGameModeFilter(string gamemode, bool isOn)
        {
            // The "all" case only applies when isOn is true; any other name goes through the
            // add-or-remove path below.
            if(gamemode == "all" && isOn)
            {
                // A Unity Toggle fires onValueChanged only when its value changes, so only toggles
                // that were off call back here during these assignments.
                partyToggle.isOn = true;
                dgToggle.isOn = true;
                asToggle.isOn = true;
                drToggle.isOn = true;
                scToggle.isOn = true;
                ccToggle.isOn = true;
                kkToggle.isOn = true;
                hhToggle.isOn = true;
                gooseToggle.isOn = true;

                // Clearing after the toggles fire throws away their additions, so the final list
                // holds each of the ten modes exactly once.
                _lobbySessionList.FilterList.Clear();
                _lobbySessionList.FilterList.Add("Death Race");
                _lobbySessionList.FilterList.Add("Diamond Grab");
                _lobbySessionList.FilterList.Add("Assassins");
                _lobbySessionList.FilterList.Add("Party Mode");
                _lobbySessionList.FilterList.Add("Kill The King");
                _lobbySessionList.FilterList.Add("Clout Chasers");
                _lobbySessionList.FilterList.Add("Scavengers");
                _lobbySessionList.FilterList.Add("Head Hunters");
                _lobbySessionList.FilterList.Add("Goose on the Loose");
                // "Vampire" has no toggle in this menu, so this reset is the only place it gets
                // added.
                _lobbySessionList.FilterList.Add("Vampire");
                return;
            }
            // Removing the name when it is present, and adding it otherwise, is how a toggle
            // change turns a mode filter on or off.
            if(_lobbySessionList.FilterList.Contains(gamemode))
            {
                _lobbySessionList.FilterList.Remove(gamemode);
                return;
            }

            _lobbySessionList.FilterList.Add(gamemode);
        }

        #endregion
    }
}
