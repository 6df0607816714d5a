/*
 * Shows a one-time how-to-play panel for the hider or the seeker, chosen by isHider. It hides at
 * once if that role's played flag is already saved. Otherwise it waits for any key, sets the flag
 * and hides.
 */
using UnityEngine;

public class UIHowToPlayDisplay : MonoBehaviour
{
    public bool isHider;
    // Start is called before the first frame update
    void Start()
    {
        // The flags are turned into 0 or 1 and compared with 1, which is the same as testing them
        // directly.
        int _seekerPlayed = DataManager.Instance.GetPlayerSavedData.PlayerSettings.HasPlayedSeeker ? 1 : 0;
        int _hiderPlayed = DataManager.Instance.GetPlayerSavedData.PlayerSettings.HasPlayedHider ? 1 : 0;
        if (!isHider)
        {
            if (_seekerPlayed == 1)
            {
                gameObject.SetActive(false);
            }
        }
        else if (_hiderPlayed == 1)
        {

            gameObject.SetActive(false);

        }

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKey)
        {
            if (isHider)
            {
                DataManager.Instance.GetPlayerSavedData.PlayerSettings.HasPlayedHider = true;
            }
            else
            {
                DataManager.Instance.GetPlayerSavedData.PlayerSettings.HasPlayedSeeker = true;
            }

            gameObject.SetActive(false);

        }
    }

    private void OnDisable()
    {
        // Runs on every deactivation, including the early hide in Start, so the flag set in Update
        // reaches storage.
        JustActNatural.Core.DataPersistenceManager.Instance.Save();
    }

}
