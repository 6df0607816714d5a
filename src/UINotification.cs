/*
 * One feed entry. The manager that spawns it calls a SetValues overload, which fills whichever
 * optional fields the prefab has and stores the manager; SetDisplayPosition then reparents the
 * entry to a slot. Each frame the anchored position eases toward zero, so a reparent makes the
 * entry slide into its new slot. After ten seconds the entry removes itself from the manager's
 * list and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINotification : MonoBehaviour
{
    public Image playerSteamIcon;
    public TextMeshProUGUI playerNameText;
    public TextMeshProUGUI killerNameText;
    public Image killerIcon;
    public TextMeshProUGUI pointsGainedText;
    public Image hiderPointItemIcon;

    Transform displayPosition;

    UINotificationManager manager;

    public void SetValues(Sprite _playerIcon, string _playerNameText, int _pointsGained, UINotificationManager _manager)
    {
        // The null checks let one component serve prefabs that lack some of these elements; any
        // missing element is skipped.
        if (playerSteamIcon != null)
        {
            playerSteamIcon.sprite = _playerIcon;
        }
        if (playerNameText != null)
        {
            playerNameText.text = _playerNameText;
        }
        if (pointsGainedText != null)
        {
            // For example, 5 points shows "+5".
            pointsGainedText.text = "+" + _pointsGained.ToString();
        }

        manager = _manager;
    }

    public void SetValues(Sprite _targetIcon, string _targetName, Sprite _killerIcon, string _killerName, int _pointsGained, UINotificationManager _manager)
    {
        if (playerSteamIcon != null)
        {
            playerSteamIcon.sprite = _targetIcon;
        }
        if (playerNameText != null)
        {
            playerNameText.text = _targetName;
        }
        if (killerIcon != null)
        {
            killerIcon.sprite = _killerIcon;
        }
        if (killerNameText != null)
        {
            killerNameText.text = _killerName;
        }
        if (pointsGainedText != null)
        {
            pointsGainedText.text = "+" + _pointsGained.ToString();
        }

        manager = _manager;
    }

    public void SetValues(UINotificationManager _manager)
    {
        manager = _manager;
    }

    void Start()
    {
        // The manager used when the coroutine ends is the one stored by SetValues, which the
        // spawner calls right after Instantiate.
        StartCoroutine("DisplaySequence");
    }

    public void SetDisplayPosition(Transform _targetTrans)
    {
        // Assigning parent this way keeps the world position, so the anchored position becomes an
        // offset from the new slot that Update then eases away.
        transform.parent = _targetTrans;
    }

    private void Update()
    {
        if(GetComponent<RectTransform>().anchoredPosition!= Vector2.zero)
        {
            // A factor of 2 × deltaTime closes that fraction of the remaining gap each frame,
            // about 3.3% per frame at 60 fps. The check only stops the work once the position is
            // exactly zero.
            GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(GetComponent<RectTransform>().anchoredPosition, Vector2.zero, 2 * Time.deltaTime);
        }
    }

    IEnumerator DisplaySequence()
    {
        yield return new WaitForSeconds(10);
        // Removing itself before destruction keeps destroyed objects out of the list that
        // UpdateNotifications walks.
        manager.currentDisplayNotifications.Remove(this.gameObject);
        Destroy(this.gameObject);
    }
}
