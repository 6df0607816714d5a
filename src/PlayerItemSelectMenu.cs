using TMPro;
using JustActNatural.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the items a hider or a seeker can choose from and lets the player cycle through them with
/// A/D or the arrow keys. OnEnable fills availableItems from the stage's lists and turns on one
/// display slot per item. Navigate moves the highlight and the description with wraparound. When
/// the opening camera sequence finishes, Close hides the menu and hands the highlighted item to
/// PlayerItemManager.
/// </summary>
public class PlayerItemSelectMenu : MonoBehaviour
{
    public enum PlayerType
    {
        Hider,
        Seeker
    }

    public PlayerType myPlayerType;

    [SerializeField]
    private TextMeshProUGUI descriptionText;

    /// <summary>
    /// Items are appended on each enable, without clearing the list.
    /// </summary>
    private List<Item> availableItems = new List<Item>();

    [SerializeField]
    private List<UIItemSelectOption> itemOptionDisplays;

    [SerializeField]
    private Sprite highlightBox;

    [SerializeField]
    private Sprite unselectedBox;

    private Vector3 _startLocation;
    private int navIndex;

    private void Start()
    {
        StageCameraManager.onFinishOpeningSequence += Close;
        // Runs after OnEnable has filled the list, so index 0 is valid when at least one item
        // exists.
        Navigate(0);
    }

    private void OnEnable()
    {
        // The type has to be set, for example through SetSeekerItems, before the object is
        // enabled, because the list is built here.
        if (myPlayerType == PlayerType.Hider)
        {
            foreach (Item item in StageManager.Instance.hiderItems)
            {
                availableItems.Add(item);
            }
        }

        else
        {
            foreach (Item item in StageManager.Instance.seekerItems)
            {
                availableItems.Add(item);
            }
        }

        // There must be at least as many display slots as items.
        for (int i = 0; i < availableItems.Count; i++)
        {
            itemOptionDisplays[i].gameObject.SetActive(true);
            itemOptionDisplays[i].itemImage.sprite = availableItems[i].itemImage;
        }
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            Navigate(navIndex + 1);
        }

        else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Navigate(navIndex - 1);
        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
        PlayerItemManager.Instance.currentItem = availableItems[navIndex];
    }

    private void Navigate(int index)
    {
        // Clears the old highlight before navIndex changes. This is why the slot index and the
        // item index have to stay the same.
        itemOptionDisplays[navIndex].background.sprite = unselectedBox;

        navIndex = index;
        SoundManager.Instance.Play("UI_Click_Tap_Hybrid_mono");

        // Wraps both ways. For example, with 3 items, -1 becomes 2 and 3 becomes 0.
        if (navIndex < 0)
        {
            navIndex = availableItems.Count - 1;
        }

        else if (navIndex >= availableItems.Count)
        {
            navIndex = 0;
        }

        itemOptionDisplays[navIndex].GetComponent<Animator>().Play("ItemSelectSwap", -1, 0f);
        itemOptionDisplays[navIndex].background.sprite = highlightBox;

        descriptionText.text = availableItems[navIndex].itemDescription;
    }

    public void SetSeekerItems()
    {
        myPlayerType = PlayerType.Seeker;
    }

    private void OnDestroy()
    {
        // Unsubscribes so that the static event does not call Close on a destroyed menu.
        StageCameraManager.onFinishOpeningSequence -= Close;
    }
}
