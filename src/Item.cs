using UnityEngine;

/// <summary>
/// One usable item. Its asset name (e.g. "Item_Teleport") is what the item events carry.
/// </summary>
[CreateAssetMenu(menuName = "QUATAZA/Item")]
public class Item : ScriptableObject
{
    public string itemName;
    public string itemDescription;
    public Sprite itemImage;
    /// <summary>
    /// Seconds before the item can be used again.
    /// </summary>
    public float cooldownTime;
    /// <summary>
    /// When set, the cooldown also runs once before the first use.
    /// </summary>
    public bool hasBeginningCooldown;
}
