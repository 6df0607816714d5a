// Stand-in for Unity's IPointerClickHandler (UnityEngine.EventSystems): the object was clicked.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
