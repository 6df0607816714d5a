// Stand-in for the Unity engine's Canvas and CanvasGroup (UnityEngine).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
    }
}
