// Stand-in for Unity's IPointerEnterHandler (UnityEngine.EventSystems): the pointer moved onto the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
