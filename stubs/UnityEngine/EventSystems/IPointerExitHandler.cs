// Stand-in for Unity's IPointerExitHandler (UnityEngine.EventSystems): the pointer left the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
