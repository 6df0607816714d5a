using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JustActNatural.Networking;
using TMPro;
using Photon.Bolt;
using System.Linq;
using JustActNatural.UI;
using Rewired;
using InPlainSight.Entity;

/// <summary>
/// Spectator mode: lets a dead or late-joining player follow the remaining players. Three entry
/// points fill the list of players to watch, each with its own filter, and reset the selection to
/// 0. OwnerPlayerDeath handles the local player dying, JoinAsSpectator handles joining mid-game,
/// and UpdateDeadPlayers refreshes the list. While spectating, Update cycles through the list with
/// left and right input and moves the camera to the selected player each frame. The round-end event
/// closes the mode.
/// </summary>
public class SpectatorController : Photon.Bolt.GlobalEventListener
{
    public static SpectatorController Instance;

    public bool isSpectating;

    /// <summary>
    /// Keyed by transform so each player appears once. Update selects entries by enumeration
    /// position, not by any stored order.
    /// </summary>
    private readonly Dictionary<Transform, string> availablePlayers = new Dictionary<Transform, string>();

    public TextMeshProUGUI playerNameDisplay;

    public GameObject spectatorUI;

    public PlayerCameraController playerCameraController;

    private int currentSelectedIndex;

    public GameObject canvas;

    [SerializeField] private GameObject UIgameManagerPrefab;

    private void OnEnable()
    {
        // Calls the base listener's own enable logic, which this method would otherwise hide.
        base.OnEnable();
        Instance = this;
        // The handler is removed in OnDestroy, not OnDisable, so it stays subscribed while the
        // object is disabled.
        NetworkGameManager.LocalRoundEndEvent += CloseSpectatorMode;
    }

    private void Update()
    {
        if (isSpectating && availablePlayers.Count > 0)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(InputKeyManager.IKM.LeftMovement))
            {
                // The index wraps around. With three players, left from 0 goes to 2 and right from
                // 2 goes to 0.
                if (currentSelectedIndex > 0)
                {
                    currentSelectedIndex--;
                }
                else
                {
                    currentSelectedIndex = availablePlayers.Count - 1;
                }
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(InputKeyManager.IKM.RightMovement))
            {
                if (currentSelectedIndex < availablePlayers.Count - 1)
                {
                    currentSelectedIndex++;
                }
                else
                {
                    currentSelectedIndex = 0;
                }
            }

            // Runs every frame, not only on key presses, so the camera keeps following the moving
            // player.
            playerCameraController.SetPosition(availablePlayers.Keys.ElementAt(currentSelectedIndex).position);
            playerNameDisplay.text = availablePlayers.Values.ElementAt(currentSelectedIndex);
        }
    }

    private void ActivateSpectateMode()
    {
        isSpectating = true;
        spectatorUI.SetActive(true);
        canvas.SetActive(true);
        playerCameraController.gameObject.SetActive(true);
    }


    public void UpdateDeadPlayers()
    {
        Dictionary<int, PlayerEntityController> players = ConnectionManager.Instance.players;
        availablePlayers.Clear();
        foreach (PlayerEntityController entityListener in players.Values)
        {
            // && binds tighter than ||, so a seeker is listed even when dead or local, and any
            // other player only when alive and not local.
            if (!entityListener.state.PlayerIsDead && entityListener != ConnectionManager.Instance.localEntityController || entityListener.state.PlayerIsSeeker)
            {
                availablePlayers.Add(entityListener.transform, entityListener.state.PlayerName);
            }
        }

        // Resetting the index keeps it inside the rebuilt list, which may be shorter.
        currentSelectedIndex = 0;
    }

    public void OwnerPlayerDeath()
    {
        ActivateSpectateMode();
        Dictionary<int, PlayerEntityController> players = ConnectionManager.Instance.players;
        availablePlayers.Clear();
        foreach (PlayerEntityController entityListener in players.Values)
        {
            // Here the local player is not excluded by identity; any living player or seeker is
            // listed.
            if (!entityListener.state.PlayerIsDead || entityListener.state.PlayerIsSeeker)
            {
                availablePlayers.Add(entityListener.transform, entityListener.state.PlayerName);
            }
        }

        playerCameraController.playerInputManager.gameObject.SetActive(true);

        currentSelectedIndex = 0;
    }

    public IEnumerator JoinAsSpectator()
    {
        ActivateSpectateMode();
        NetworkGameManager.Instance.SetGloablListener();

        Dictionary<int, PlayerEntityController> players = ConnectionManager.Instance.players;
        availablePlayers.Clear();
        foreach (PlayerEntityController entityListener in players.Values)
        {
            // This filter has no seeker clause, so a dead seeker is left out.
            if (!entityListener.state.PlayerIsDead && entityListener != ConnectionManager.Instance.localEntityController)
            {
                availablePlayers.Add(entityListener.transform, entityListener.state.PlayerName);
            }
        }

        playerCameraController.playerInputManager.gameObject.SetActive(true);

        currentSelectedIndex = 0;
        UIGameManager.Instance.SetDisplay("waiting for players", false);
        UIGameManager.Instance.EnableOptionsMenuOpening();

        // All the work happens before this single yield, that is, on the coroutine's first step.
        yield return null;
    }

    /// <summary>
    /// Clears the flag and hides the spectator UI and canvas, but leaves the camera controller
    /// active.
    /// </summary>
    private void CloseSpectatorMode()
    {
        isSpectating = false;
        spectatorUI.SetActive(false);
        canvas.SetActive(false);
    }

    private void OnDestroy()
    {
        NetworkGameManager.LocalRoundEndEvent -= CloseSpectatorMode;
    }
}
