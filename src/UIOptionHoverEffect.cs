/*
 * Sets the Animator's hover flag while the pointer is over this element, and plays an optional
 * named sound on entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIOptionHoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Animator myAnim;
    public string mouseEnterSFX;

    public void OnPointerEnter(PointerEventData eventData)
    {
        myAnim.SetBool("hover", true);
        // An empty name means no sound.
        if(mouseEnterSFX != "")
        {
            SoundManager.Instance.Play(mouseEnterSFX);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        myAnim.SetBool("hover", false);
    }

    /// <summary>
    /// Clearing the flag here keeps the element from coming back still in its hover state.
    /// </summary>
    void OnDisable()
    {
        myAnim.SetBool("hover", false);
    }
}
