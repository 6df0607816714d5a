/*
 * Base for mode-specific hider actions, sharing prompt, score popup, camera and input references;
 * Start and Update are empty overridable hooks.
 */
using Photon.Bolt;
using TMPro;
using UnityEngine;
using InPlainSight.Entity;

public class HiderGameAction : EntityBehaviour<IHiderState>
{
    public TextMeshProUGUI actionPromptUI;
    public GameObject scoreTextEffect;
    public Color pickupStarColor;
    public InputManager playerInputManager;
    public Camera playerCam;

    protected virtual void Start() { }

    protected virtual void Update() {}
}
