// Stand-in for Photon Bolt's small shared types: tokens, prefab ids, targets, connections and the global behaviour attribute.
using System;
using UdpKit;

namespace Photon.Bolt
{
    public interface IProtocolToken
    {
        void Write(UdpPacket packet);
        void Read(UdpPacket packet);
    }

    public delegate void AddCallback(Action callback);

    public delegate void PropertyCallbackSimple();

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BoltGlobalBehaviourAttribute : Attribute
    {
    }

    public enum GlobalTargets
    {
        Everyone,
        OnlyServer
    }

    public enum ReliabilityModes
    {
        ReliableOrdered,
        Unreliable
    }

    public struct PrefabId : IEquatable<PrefabId>
    {
        public readonly int Value;

        public PrefabId(int value) { Value = value; }

        public bool Equals(PrefabId other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is PrefabId other && Equals(other); }
        public override int GetHashCode() { return Value; }
        public override string ToString() { return "[PrefabId " + Value + "]"; }
    }

    /// <summary>
    /// One peer at the other end of a loopback link: a client on the server, the server on a client.
    /// </summary>
    public class BoltConnection
    {
        internal readonly Utils.Peer Peer;

        internal BoltConnection(uint id, Utils.Peer peer)
        {
            ConnectionId = id;
            Peer = peer;
        }

        public uint ConnectionId { get; private set; }
        public IProtocolToken AcceptToken { get; internal set; }
        public IProtocolToken DisconnectToken { get; internal set; }

        public void Disconnect(IProtocolToken token, UdpConnectionDisconnectReason reason)
        {
            BoltNetwork.DisconnectConnection(this, token, reason);
        }

        public override string ToString() { return "[Connection " + ConnectionId + "]"; }
    }
}
