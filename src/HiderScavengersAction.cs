/*
 * Lets a hider collect fruit from trees and swing a melee weapon in the fruit-collection mode.
 * Entering a trigger tagged Item stores it as the current tree. On the next Update with movement
 * enabled, that tree's fruit is recorded once per type, shown in the display, and passed to
 * PickFruit, which sends a networked event and adds score, plus a win bonus once enough distinct
 * fruits are held. The swing uses the same key and is gated by a 0–100 delay that SwingCooldown
 * refills by 3 every 0.1 s.
 */
using JustActNatural.Core;
using JustActNatural.Networking;
using Photon.Bolt;
using InPlainSight.Entity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HiderScavengersAction : HiderGameAction
{

    SneakyScavengersManager _manager;
    /// <summary>
    /// Each fruit type appears here at most once, because Contains is checked before Add; the count
    /// decides the win bonus.
    /// </summary>
    List <  SneakyScavengersManager.FRUITTYPE > _collectedFruit = new List<SneakyScavengersManager.FRUITTYPE>();
    private bool canPickup;
    public AudioClip swingSFX;
    [SerializeField] private PlayerMovementController movementController;

    [SerializeField] private GameObject meleeWeapon;
    private Collider _treeCollision;
    private bool _canSwing = true;
    /// <summary>
    /// This starts at 0, so the first swing waits for the SwingCooldown repeat started in Start: 34
    /// ticks of 3 reach 102, about 3.4 seconds.
    /// </summary>
    private float _swingDelay;
    [SerializeField] private Image _swingIcon;
    [SerializeField] private Image _swingCooldownBar;
    public UIScavengersHiderFruitCollected _fruitCollectedDisplay;
    public GameObject youDisplay;

    private bool _disablePromptOnce;

    protected override void Start()
    {
        _manager = StageManager.Instance as SneakyScavengersManager;
        InvokeRepeating("SwingCooldown", 0, 0.1f);
    }

    protected override void Update()
    {
        canPickup = movementController.enabled;
        _swingCooldownBar.fillAmount = _swingDelay / 100;

        if (_treeCollision != null)
        {
            // Touching a tree re-arms the one-time prompt hide further down in Update.
            _disablePromptOnce = false;

            if (entity.IsOwner && canPickup)
            {
                ScavengersTree _tree = _treeCollision.GetComponent<ScavengersTree>();

                if (!_collectedFruit.Contains(_tree.myFruit))
                {
                    _fruitCollectedDisplay.UpdateFruitDisplay(_tree.myFruit);
                    _collectedFruit.Add(_tree.myFruit);
                    PickFruit(ConvertFruitTypeToString(_tree.myFruit));
                }
                // The collider is cleared after one attempt, so a tree is handled once per entry.
                // If movement is disabled, it stays set and is retried on the next frame.
                _treeCollision = null;
            }
        }

        // Swinging is tied to the movement controller, so frozen or disabled movement also blocks
        // a swing, as does a swing still under way.
        _canSwing = movementController.enabled && !meleeWeapon.activeSelf;

        // The prompt is shown every frame. It is hidden only on a frame where _disablePromptOnce
        // is false, which is the first frame and any frame a tree was touched, and the next frame
        // shows it again.
        actionPromptUI.text = InputKeyManager.IKM.PickupItem.ToString() + " to swing";
        actionPromptUI.gameObject.SetActive(true);
        if(_disablePromptOnce == false)
        {
            actionPromptUI.gameObject.SetActive(false);
            _disablePromptOnce = true;
        }

        // A swing needs the full delay of 100, enabled movement, and no swing still under way.
        if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && !playerInputManager.inputIsFrozen
                &&  _canSwing == true && _swingDelay >= 100)
        {
            _canSwing = false;
            StartCoroutine(Swing());
        }
    }

    /// <summary>
    /// Sends Event to server here and calculates if player wins
    /// </summary>
    /// <param name="_fruitPicked"></param>
    private void PickFruit(string _fruitPicked)
    {
        ScavengersPickFruitEvent _event = ScavengersPickFruitEvent.Create();
        _event.Player = ConnectionManager.Instance.localEntityController.entity;
        _event.FruitPicked = _fruitPicked;
        _event.Send();
        ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersCollectFruit;

        Vector3 spawnPos = new Vector3(transform.position.x, transform.position.y + 2.5f, transform.position.z);
        Instantiate(scoreTextEffect, spawnPos,Quaternion.identity);

        // With a threshold of 4, for example, the fourth distinct fruit earns both the collect
        // points and the win points. Because the check is >=, any further new fruit type earns the
        // win points again.
        if (_collectedFruit.Count >= _manager.winFruitAmount)
        {
            AchievementManager.UnlockAchievement("ACH_Scav4Fruit");
            ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersWin;
        }
    }

    private IEnumerator Swing()
    {
        Singleton<SoundManager>.Instance.Play(swingSFX, true);

        meleeWeapon.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        meleeWeapon.SetActive(false);

        _swingDelay = 0;

        _canSwing = true;
        // The refill restarts from 0 after each swing.
        InvokeRepeating("SwingCooldown", 0, 0.1f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Item" && entity.IsOwner)
        {
            _treeCollision = other;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Item" && entity.IsOwner)
        {
            _treeCollision = null;
        }
    }

    /// <summary>
    /// Converts Ennum Fruit to string, neccesary to send FruitE event
    /// </summary>
    /// <param name="_fruit"></param>
    /// <returns></returns>
    private string ConvertFruitTypeToString(SneakyScavengersManager.FRUITTYPE _fruit)
    {
        // These strings are what the pick-fruit event carries; any unlisted value is sent as
        // "error".
        switch (_fruit)
        {
            case SneakyScavengersManager.FRUITTYPE.Apple:
                return "APPLE";
            case SneakyScavengersManager.FRUITTYPE.Orange:
                return "ORANGE";
            case SneakyScavengersManager.FRUITTYPE.Pear:
                return "PEAR";
            case SneakyScavengersManager.FRUITTYPE.Banana:
                return "BANANA";
            default:
                return "error";
        }
    }

    private void SwingCooldown()
    {
        if(_swingDelay < 100)
        {
            _swingIcon.color = Color.gray;
            _swingDelay = _swingDelay + 3;
        }
        else
        {
            _swingIcon.color = Color.white;
            // CancelInvoke with no arguments stops every invoke on this component, which ends this
            // repeat.
            CancelInvoke();
        }
    }
}
