/*
 * One lobby slot. OccupySlot fills in the name, icon and player ID and marks the slot taken, while
 * UnoccupySlot only clears the flag. Update swaps the occupied and empty visuals every frame from
 * isOccupied, so the old name and icon stay until the next OccupySlot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UILobbyPlayerDisplay : MonoBehaviour
{
    public Image seekerItemIcon;
    public Image hiderItemIcon;
    public TextMeshProUGUI playerNameDisplay;
    public Image playerIcon;
    public GameObject readyIcon;
    public GameObject unoccupiedDisplay;
    public GameObject occupiedDisplay;

    public int myPlayerID;
    public bool isOccupied;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Because this is polled, setting isOccupied directly also takes effect on the next frame.
        unoccupiedDisplay.SetActive(!isOccupied);
        occupiedDisplay.SetActive(isOccupied);
    }

    public void ToggleReady(bool _isReady)
    {
        readyIcon.SetActive(_isReady);
    }

    public void OccupySlot(string _playerName, Sprite _playerIcon, int playerID)
    {
        playerNameDisplay.text = _playerName;
        playerIcon.sprite = _playerIcon;
        myPlayerID = playerID;
        isOccupied = true;
    }

    public void UnoccupySlot()
    {
        isOccupied = false;
    }
}
