/*
 * Shows a health counter that Populate seeds and DecreaseHealth lowers by one. Each hit plays a
 * change animation, and at zero or below the display switches to a greyed death look.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIKillTheKingHealthDisplay : MonoBehaviour
{
    public TextMeshProUGUI healthDisplay;
    public Image icon;
    public Image heartIcon;
    public Image background;
    public Sprite deathIcon;

    private int _currentHealth;

    public void Populate(int _startingHP)
    {
        _currentHealth = _startingHP;
        healthDisplay.text = _currentHealth.ToString();
    }

    public void DecreaseHealth()
    {
        GetComponent<Animator>().Play("KillTheKingHealthUIChange", -1, 0f);
        _currentHealth--;
        healthDisplay.text = _currentHealth.ToString();
        // Calls after zero keep lowering the stored value, but the label is forced back to "0"
        // each time.
        if(_currentHealth <= 0)
        {
            icon.sprite = deathIcon;
            heartIcon.color = Color.gray;
            background.color = Color.gray;
            healthDisplay.text = "0";
        }
    }
}
