/*
 * One player's row in the scavengers mode. SetPlayerData stores the entity and shows the player's
 * name and icon. IncreaseFruitCount counts a pickup and lights the matching fruit icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Bolt;

public class UIScavengersPlayerDisplay : MonoBehaviour
{
    public BoltEntity myPlayer;
    public TextMeshProUGUI playerNameDisplay;
    public Image playerIcon;
    public Image appleIcon;
    public Image pearIcon;
    public Image bananaIcon;
    public Image orangeIcon;

    private int _currentFruitCount;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetPlayerData(BoltEntity _player, string _playername, int _iconIndex)
    {
        myPlayer = _player;
        playerNameDisplay.text = _playername;
        // The sprite is looked up in DataManager by icon index.
        playerIcon.sprite = Singleton<DataManager>.Instance.FindIcon(_iconIndex);
    }

    public void IncreaseFruitCount(string _fruitPicked)
    {
        // The count rises before the match, so a name outside the four upper-case strings, such as
        // "Apple", still counts but lights no icon.
        _currentFruitCount++;
        switch (_fruitPicked)
        {
            case "APPLE":
                appleIcon.color = Color.white;
                break;
            case "ORANGE":
                orangeIcon.color = Color.white;
                break;
            case "BANANA":
                bananaIcon.color = Color.white;
                break;
            case "PEAR":
                pearIcon.color = Color.white;
                break;
        }
    }
}
