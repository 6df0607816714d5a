/*
 * Sends a networked item-action event with the item name, position and local player, playing the
 * smoke sound locally before sending.
 */
using Photon.Bolt;
using JustActNatural.Networking;
using JustActNatural.Core;

public class PlayerItemIcicle : PlayerItemAction
{
    protected override void ItemAction()
    {
        var evnt = PlayerItemActionEvent.Create();

        evnt.Item = PlayerItemManager.Instance.currentItem.name;
        evnt.PositionOfAction = transform.position;
        evnt.Player = ConnectionManager.Instance.localEntityController.entity;

        SoundManager.Instance.Play(smokeSFX, false);

        evnt.Send();
    }
}
