/*
 * Relays the host's continue key press to every peer as a network event, which advances the
 * ceremony dialog on each of them.
 */
using Photon.Bolt;
using UnityEngine;

public class UIWinnerCeremonyListener : GlobalEventListener
{
    public UIWinnerCeremony mainDisplay;

    public bool canContinueDialog;

    public override void OnEvent(DialogContinueEvent evnt)
    {
        mainDisplay.ContinueDialog();
    }

    private void Update()
    {
        // Only the server reads input, so one person drives the ceremony for everyone.
        if (!BoltNetwork.IsServer) { return; }

        if (canContinueDialog)
        {
            if (Input.GetKeyDown(InputKeyManager.IKM.ContinueButton))
            {
                // ReliableOrdered delivery keeps every peer's dialog index in step.
                DialogContinueEvent evt = DialogContinueEvent.Create(GlobalTargets.Everyone, ReliabilityModes.ReliableOrdered);
                evt.Send();
            }
        }
    }
}
