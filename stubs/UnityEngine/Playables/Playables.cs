// Stand-in for the Unity engine's Playables namespace, which the game imports but whose members it does not call (UnityEngine.Playables).
namespace UnityEngine.Playables
{
    internal static class PlayablesNamespace
    {
    }
}
