// Stand-in for the Unity engine's Rendering namespace, which the game imports but whose members it does not call (UnityEngine.Rendering).
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}
