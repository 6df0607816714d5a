/*
 * Mirrors the held item on the HUD every frame: the icon sprite comes from PlayerItemManager's
 * current item, and while the item can't be used the icon is greyed and the bar shows cooldown
 * progress. The key label is filled in Start and refreshed whenever InputKeyManager raises
 * OnKeyChanged. OnDestroy detaches that handler so the static event stops calling a destroyed
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class UIItemDisplay : MonoBehaviour
{
    public Image itemIcon;
    public Image cooldownBar;
    public PlayerItemAction playerItemAction;
    public TextMeshProUGUI itemActionKeyDisplay;

    public Animator itemIconAnimator;

    /// <summary>
    /// Set false during cooldown and true once the recharge visuals have run, so they play once per
    /// cooldown end and not on every frame.
    /// </summary>
    bool _activateOnce;
    // Start is called before the first frame update
    void Start()
    {
        if(SceneManager.GetActiveScene().name == "U_NewLobby")
        {
            gameObject.SetActive(false);
        }
        UpdateKeyDisplay();
        InputKeyManager.OnKeyChanged += UpdateKeyDisplay;
    }

    private void UpdateKeyDisplay()
    {
        itemActionKeyDisplay.text = InputKeyManager.IKM.UseItem.ToString();
    }

    void OnDestroy()
    {
        InputKeyManager.OnKeyChanged -= UpdateKeyDisplay;
    }

    // Update is called once per frame
    void Update()
    {
        if(PlayerItemManager.Instance.currentItem != null)
        {
            itemIcon.sprite = PlayerItemManager.Instance.currentItem.itemImage;
        }
        if(PlayerItemManager.Instance.canUseItem == false)
        {
            _activateOnce = false;
            itemIcon.color = Color.gray;
            // The bar is full when the counter is 0 and empty when the counter equals the
            // cooldown.
            cooldownBar.fillAmount = 1 - PlayerItemManager.Instance._cooldownCounter / PlayerItemManager.Instance.itemCooldown;
        }
        else if (_activateOnce == false)
        {
            cooldownBar.fillAmount = 0;
            // Restarts the recharge animation from its first frame.
            itemIconAnimator.Play("ItemIconRechargeAnimation", -1, 0f);
            itemIcon.color = Color.white;
            _activateOnce = true;
        }
    }
}
