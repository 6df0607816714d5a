/*
 * A world-space points popup that destroys its object one second after Start. SetIcon picks an X,
 * star or blank icon and turns the sparkle effect on or off.
 */
using UnityEngine;
using TMPro;

public class UIPointsPopup : MonoBehaviour
{
    public TextMeshPro textDisplay;
    public SpriteRenderer iconSprite;
    public GameObject sparklePS;
    public Sprite starsSprite;
    public Sprite xSprite;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("Destroy", 1);
    }

    public void SetIcon(string _iconName)
    {
        // "X" hides the sparkle, while "Star" and "none" show it. Any other name leaves the icon
        // and sparkle unchanged.
        if(_iconName == "X")
        {
            iconSprite.sprite = xSprite;
            sparklePS.SetActive(false);
        }
        else if (_iconName == "Star")
        {
            sparklePS.SetActive(true);
            iconSprite.sprite = starsSprite;
        }
        else if (_iconName == "none")
        {
            sparklePS.SetActive(true);
            iconSprite.sprite = null;
        }
    }

    /// <summary>
    /// Wraps Object.Destroy in a parameterless method so Invoke can call it by name.
    /// </summary>
    void Destroy()
    {
        Destroy(gameObject);
    }
}
