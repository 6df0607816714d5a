/*
 * Dresses a winner-screen dummy. Awake collects the ClothesItem from each child of the hair and
 * shirt holders, in child order. SetData then turns on the hair and shirt at the player's avatar
 * indices and shows the player's name. With a crown, the hair is shown only if that item allows
 * it.
 */
using TMPro;
using System.Collections.Generic;
using JustActNatural.Networking;
using UnityEngine;
using UnityEngine.UI;

public class WinnerDummyController : MonoBehaviour
{
    public Transform hairHolderParent;
    public Transform shirtHolderParent;

    List<ClothesItem> _playerHairs = new List<ClothesItem>();
    List<ClothesItem> _playerShirts = new List<ClothesItem>();
    public TextMeshPro playerNameDisplayText;
    public bool hasCrown;

    void Awake()
    {
        _playerShirts.Clear();
        _playerHairs.Clear();
        foreach (Transform hair in hairHolderParent)
        {
            // The list index equals the child's position under its holder, so the avatar indices
            // in player state must use the same order.
            _playerHairs.Add(hair.GetComponent<ClothesItem>());
        }
        foreach (Transform shirt in shirtHolderParent)
        {
            _playerShirts.Add(shirt.GetComponent<ClothesItem>());
        }
    }

    public void SetData(PlayerEntityController _playerData)
    {
        // If we have a crown, only activate the hair with keepHairWithCrown
        if (!hasCrown || _playerHairs[_playerData.state.PlayerAvatarHairIndex].keepHairWithCrown)
        {
            _playerHairs[_playerData.state.PlayerAvatarHairIndex].gameObject.SetActive(true);
        }
        // Shirts are shown whether or not there is a crown. The index must be smaller than the
        // number of shirt children.
        _playerShirts[_playerData.state.PlayerAvatarShirtIndex].gameObject.SetActive(true);
        playerNameDisplayText.text = _playerData.state.PlayerName;
    }

}
