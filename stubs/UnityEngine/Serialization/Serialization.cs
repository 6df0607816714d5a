// Stand-in for the Unity engine's Serialization namespace, which the game imports but whose members it does not call (UnityEngine.Serialization).
namespace UnityEngine.Serialization
{
    internal static class SerializationNamespace
    {
    }
}
