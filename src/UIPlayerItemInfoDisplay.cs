using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the item info panel; recharge is labelled by cooldown: 40 and up is SLOW, 30 and up is
/// MODERATE, below 30 is FAST.
/// </summary>
public class UIPlayerItemInfoDisplay : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI rechargeText;
    public Image itemIcon;

    public void SetData(Item item)
    {
        titleText.text = item.itemName.ToUpper();
        descriptionText.text = item.itemDescription;
        itemIcon.sprite = item.itemImage;
       
        // Thresholds are checked from highest down, so the order of these branches matters.
        if(item.cooldownTime >= 40f)
        {
            rechargeText.text = "Recharge: <color=#FA6969>SLOW</color>";
        }
        else if(item.cooldownTime >= 30f)
        {
            rechargeText.text = "Recharge: <color=#FFD08B>MODERATE</color>";
        }
        else
        {
            rechargeText.text = "Recharge: <color=#8FDEFF>FAST</color>";
        }
    }
}
