/*
 * Lets the player browse gameModes with wrapping arrow buttons and commit the one shown to
 * NetworkGameManager. Each move plays a click, shows the mode's icon and description and replays
 * the pop-in animation. In non-premium builds, modes other than DIAMONDGRAB and the weekly free
 * mode are shown greyed out. SelectGameMode commits the current choice only in a premium build or
 * for the weekly free mode, and otherwise falls back to gameModes[1].
 */
using JustActNatural.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameModesSelect : MonoBehaviour {
    
    //NUMBER MUST MATCH DEFINED AS INT VALUE!!
    public GameModeData[] gameModes = new GameModeData[0];
    public Button rightArrow;
    public Button leftArrow;

    public Image gameModeIconDisplay;
    public TextMeshProUGUI gameModeDescriptionText;

    [SerializeField]
    GameObject _premiumOnlyDisplay;

    /// <summary>
    /// Start shows entry 0, so the array needs at least one element, and the fallback in
    /// SelectGameMode needs at least two.
    /// </summary>
    int _currentIndex;

    private void Awake()
    {
        rightArrow.onClick.AddListener(NavigateRight);
        leftArrow.onClick.AddListener(NavigateLeft);
    }

    private void Start()
    {
        SetDisplayInfo(gameModes[_currentIndex]);
    }

    public void SelectGameMode()
    {
        if (DataManager.Instance.data.isPremiumBuild || DataManager.Instance.data.weeklyFreeGameMode == gameModes[_currentIndex])
        {
            NetworkGameManager.Instance.currentGameMode = gameModes[_currentIndex];
        }
        else
        {
            NetworkGameManager.Instance.currentGameMode = gameModes[1];
        }
      
    }

    void NavigateRight()
    {
        SoundManager.Instance.Play("UI_Click_Tap_Hybrid_mono");

        // Wraps around: with four modes, right from index 3 goes to 0, and left from 0 goes to 3.
        if (_currentIndex < gameModes.Length - 1)
        {
            _currentIndex++;
        }
        else
        {
            _currentIndex = 0;
        }

        SetDisplayInfo(gameModes[_currentIndex]);
    }

    void NavigateLeft()
    {
        SoundManager.Instance.Play("UI_Click_Tap_Hybrid_mono");

        if (_currentIndex > 0)
        {
            _currentIndex--;
        }
        else
        {
            _currentIndex = gameModes.Length - 1;
        }

        SetDisplayInfo(gameModes[_currentIndex]);
    }

    void SetDisplayInfo(GameModeData _data)
    {
        gameModeIconDisplay.sprite = _data.gameModeIcon;
        gameModeDescriptionText.text = _data.gameModeDesccription;
        gameModeIconDisplay.GetComponent<Animator>().Play("GameModeOptionPopin", -1, 0);

        //checkfor premium
        if (!DataManager.Instance.data.isPremiumBuild)
        {
            if (_data.gameMode != GameModeData.GameModeType.DIAMONDGRAB && _data != DataManager.Instance.data.weeklyFreeGameMode)
            {
                gameModeIconDisplay.color = Color.gray;
                _premiumOnlyDisplay.SetActive(true);
            }
            else
            {
                gameModeIconDisplay.color = Color.white;
                _premiumOnlyDisplay.SetActive(false);
            }
        }

    }
}
