/*
 * Fills a profile popup's labels from the given player stats and icon in one call.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIProfilePopup : MonoBehaviour
{

    [SerializeField]
    TextMeshProUGUI playerName;
    [SerializeField]
    TextMeshProUGUI playerCountry;

    [SerializeField]
    TextMeshProUGUI totalShotsFired;
    [SerializeField]
    TextMeshProUGUI totalGamesWon;
    [SerializeField]
    TextMeshProUGUI totalTimesDied;
    [SerializeField]
    TextMeshProUGUI totalGamesPlayed;
    [SerializeField]
    TextMeshProUGUI brebEatenValue;
    [SerializeField]
    TextMeshProUGUI AssassinsValue;

    [SerializeField]
    Image playerIcon;

    /// <summary>
    /// The xp string goes into the playerCountry label with an "XP:" prefix; the integer counts are
    /// written as plain numbers, with brebEaten and assassinations filling the last two labels.
    /// </summary>
    public void PopulateProfile(string name, string xp, int shots, int gamesWon, int deaths, int gamesPlayed, Sprite icon, int brebEaten, int assassinations)
    {
        playerName.text = name;
        playerCountry.text = "XP:" + xp.ToString();

        totalShotsFired.text = shots.ToString();
        totalGamesWon.text = gamesWon.ToString();
        totalTimesDied.text = deaths.ToString();
        totalGamesPlayed.text = gamesPlayed.ToString();

        brebEatenValue.text = brebEaten.ToString();
        AssassinsValue.text = assassinations.ToString();

        playerIcon.sprite = icon;
    }
}
