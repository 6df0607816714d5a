/*
 * Shows a tooltip object while the pointer is over this UI element and hides it when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace JustActNatural.UI
{
    public class UITooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] GameObject _tooltip;

        public void OnPointerEnter(PointerEventData eventData)
        {
            _tooltip.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _tooltip.SetActive(false);
        }
    }
}
