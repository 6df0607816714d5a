/*
 * Builds the winner screen: a scene manager, a camera placed at its start point, eight hidden
 * pedestals each paired with a dressed dummy, and a ceremony canvas. The ceremony and its listener
 * reference each other, and the ceremony also holds the manager. Fill runs on the ceremony first
 * and then on the manager, after every reference has been set.
 */
using System.Collections.Generic;
using JustActNatural.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>U_WinnerDisplayScreen: the pedestals and avatars, the final scores and the ceremony.</summary>
    public static class Winner
    {
        public static void Build()
        {
            var manager = Go("WinnerSceneManager").AddComponent<WinnerSceneManager>();
            manager.sceneCamera = Add<Camera>("WinnerCamera", null);
            // The camera begins at (0, 3, -12), the same point as CameraStartPos. CameraEndPos at
            // (0, 2, -7) is 5 units nearer the pedestal row at z = 0.
            manager.sceneCamera.transform.position = new Vector3(0, 3, -12);
            manager.cameraStartPos = Go("CameraStartPos", new Vector3(0, 3, -12)).transform;
            manager.cameraEndPos = Go("CameraEndPos", new Vector3(0, 2, -7)).transform;
            manager.cameraLookPoint = Go("CameraLookPoint", new Vector3(0, 1, 0)).transform;
            manager.winnerSpeechText = Add<TextMeshPro>("WinnerSpeechText", manager.transform);
            // Eight pedestals 1.5 apart at x = i*1.5-5.25, running from -5.25 to 5.25 and centred
            // on x = 0. Names count from 1, so Pedestal1 is at -5.25. Each is hidden at first and
            // added in order, so pedestal i and winnerDummies entry i belong together.
            for (int i = 0; i < 8; i++)
            {
                var pedestal = Go("Pedestal" + (i + 1), new Vector3(i * 1.5f - 5.25f, 0, 0));
                pedestal.SetActive(false);
                manager.avatarPedestals.Add(pedestal);
                // The dummy has no parent, so moving its pedestal does not move it; it is placed
                // once, 1 unit above the pedestal.
                var dummy = Add<WinnerDummyController>("WinnerDummy" + (i + 1), null, false);
                dummy.transform.position = pedestal.transform.position + Vector3.up;
                // Outfits builds the hair and shirt holders under the dummy and returns both as a
                // pair.
                var (hair, shirts) = Prefabs.Outfits(dummy.transform);
                dummy.hairHolderParent = hair;
                dummy.shirtHolderParent = shirts;
                dummy.playerNameDisplayText = Add<TextMeshPro>("WinnerName" + (i + 1), dummy.transform);
                dummy.gameObject.AddComponent<Animator>();
                dummy.Fill();
                manager.winnerDummies.Add(dummy);
            }

            var canvas = Go("WinnerCanvas");
            canvas.AddComponent<Canvas>();

            var ceremony = Add<UIWinnerCeremony>("WinnerCeremony", canvas.transform);
            manager.winnerCeremonyDisplay = ceremony.gameObject;
            ceremony.dialogBox = Go("DialogBox", ceremony.transform);
            ceremony.dialogBox.AddComponent<Animator>();
            ceremony.dialogText = Text("DialogText", ceremony.dialogBox.transform);
            ceremony.bonusTitleText = Text("BonusTitleText", ceremony.transform);
            ceremony.host = Go("CeremonyHost", ceremony.transform);
            ceremony.playerDisplay = Go("CeremonyPlayerDisplay", ceremony.transform, false);
            ceremony.winnerPlayerNameText = Text("CeremonyWinnerName", ceremony.playerDisplay.transform);
            ceremony.spotlights = Go("Spotlights", ceremony.transform, false);
            ceremony.sceneManager = manager;
            // The listener gets the ceremony and the ceremony gets the listener, and both links
            // are in place before the ceremony's Fill.
            var listener = Add<UIWinnerCeremonyListener>("CeremonyListener", canvas.transform);
            listener.mainDisplay = ceremony;
            ceremony.boltListener = listener;
            ceremony.Fill();
            manager.Fill();
        }
    }
}
