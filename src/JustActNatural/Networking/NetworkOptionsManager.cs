/*
 * Holds match option values in one instance that persists across scene loads. Awake sets the
 * static Instance, turns in-game chat on, and loads the hide-XP choice from PlayerPrefs.
 */
using UnityEngine;

namespace JustActNatural.Networking
{
    public class NetworkOptionsManager : MonoBehaviour
    {
        public static NetworkOptionsManager Instance;

        public bool partyModeWinnerCeremonyOn = true;
        public int partyModeSelectionMethod;
        public bool inGameChat = true;
        public bool hideXP;
        public int seekerAmmo;

        void Awake()
        {
            Instance = this;
            inGameChat = true;
            DontDestroyOnLoad(this);
            // Only a stored 1 turns hideXP on. Any other stored value keeps the inspector value.
            if (PlayerPrefs.GetInt("HideXPInLobby", 0) == 1)
            {
                hideXP = true;
            }
        }


    }
}
