// Stand-in for Unity's PointerEventData (UnityEngine.EventSystems): the pointer event handed to UI handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
