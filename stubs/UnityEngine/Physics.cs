// Stand-in for the Unity engine's Physics queries and trigger events against collider bounds (UnityEngine).
namespace UnityEngine
{
    public static class Physics
    {
        internal static void UpdateTriggers()
        {
        }
    }
}
