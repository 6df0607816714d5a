/*
 * Hover handling for one stage choice. On pointer enter it plays a tick sound, writes its name
 * into the shared label, shows the shared large icon with its own sprite, and restarts the
 * large-icon and 3D map animations. On exit it hides the large icon and its own icon. Toggle only
 * plays the select sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIStageOption : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TextMeshProUGUI stageNameDisplayText;
    public string myStageName;
    public string nameText;
    public GameObject myIcon;

    public Image largeIconReference;
    public Sprite myIconImage;
    public Animator rawTextureAnim;

    public AudioClip highlightTickSFX;
    public AudioClip selectSFX;


    public void OnPointerEnter(PointerEventData eventData)
    {
        Singleton<SoundManager>.Instance.Play(highlightTickSFX, false);
        // Exit doesn't clear the label, so it keeps the name of the last stage hovered.
        stageNameDisplayText.text = nameText;

        largeIconReference.gameObject.SetActive(true);
        largeIconReference.sprite = myIconImage;
        // Playing from time 0 replays the animation each time the pointer moves onto another
        // option.
        largeIconReference.GetComponent<Animator>().Play("anim_UI_LargeMapIcon", -1, 0f);

        myIcon.SetActive(true);
        rawTextureAnim.GetComponent<Animator>().Play("anim_UI_StageSelect_Map3dIconEnter", -1, 0f);
    }

    public void Toggle()
    {
        Singleton<SoundManager>.Instance.Play(selectSFX, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        largeIconReference.gameObject.SetActive(false);
        myIcon.SetActive(false);
    }
}
