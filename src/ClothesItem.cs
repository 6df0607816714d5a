/*
 * Inspector-set data for a clothing item: an icon and a flag.
 */
using UnityEngine;

public class ClothesItem : MonoBehaviour
{
    public Sprite icon;
    public bool keepHairWithCrown;
}
