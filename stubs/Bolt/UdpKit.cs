// Stand-in for Photon Bolt's UdpKit transport types (packets, endpoints, sessions), carried over loopback TCP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

namespace UdpKit
{
    /// <summary>
    /// This stub writes every value byte-aligned through BinaryWriter, so a bool takes a whole byte
    /// and a string carries a length prefix, unlike Bolt's UdpPacket, which packs values at bit
    /// level; a packet made empty can only write and one made from bytes can only read.
    /// </summary>
    public class UdpPacket
    {
        private readonly MemoryStream _stream;
        private readonly BinaryWriter _writer;
        private readonly BinaryReader _reader;

        public UdpPacket()
        {
            _stream = new MemoryStream();
            _writer = new BinaryWriter(_stream);
        }

        public UdpPacket(byte[] data)
        {
            _stream = new MemoryStream(data);
            _reader = new BinaryReader(_stream);
        }

        public byte[] ToArray()
        {
            _writer.Flush();
            return _stream.ToArray();
        }

        public void WriteInt(int value) { _writer.Write(value); }
        public int ReadInt() { return _reader.ReadInt32(); }
        public void WriteBool(bool value) { _writer.Write(value); }
        public bool ReadBool() { return _reader.ReadBoolean(); }
        public void WriteString(string value) { _writer.Write(value ?? ""); }
        public string ReadString() { return _reader.ReadString(); }

        public void WriteColorRGBA(Color value)
        {
            _writer.Write(value.r);
            _writer.Write(value.g);
            _writer.Write(value.b);
            _writer.Write(value.a);
        }

        public Color ReadColorRGBA()
        {
            return new Color(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }
    }

    public class UdpIPv4Address
    {
        private readonly string _text;

        public UdpIPv4Address(string text) { _text = text; }

        public override string ToString() { return _text; }
    }

    public struct UdpEndPoint : IEquatable<UdpEndPoint>
    {
        public readonly UdpIPv4Address Address;
        internal readonly ushort Port;

        public UdpEndPoint(UdpIPv4Address address, ushort port)
        {
            Address = address;
            Port = port;
        }

        internal static UdpEndPoint From(EndPoint endPoint)
        {
            var ip = endPoint as IPEndPoint;
            return ip == null ? default(UdpEndPoint) : new UdpEndPoint(new UdpIPv4Address(ip.Address.ToString()), (ushort)ip.Port);
        }

        public bool Equals(UdpEndPoint other) { return Port == other.Port && Convert.ToString(Address) == Convert.ToString(other.Address); }
        public override bool Equals(object obj) { return obj is UdpEndPoint other && Equals(other); }
        public override int GetHashCode() { return Port; }
        public override string ToString() { return Address + ":" + Port; }
    }

    public enum UdpSessionError
    {
        DoesNotExist,
        IsClosed,
        AlreadyExists
    }

    public enum UdpSessionFillMode
    {
        Random
    }

    /// <summary>
    /// A hosted session as the session folder describes it.
    /// </summary>
    public class UdpSession
    {
        internal Guid Id;
        public string HostName { get; internal set; }
        public int ConnectionsCurrent { get; internal set; }
        internal int ConnectionsMax;
        internal UdpEndPoint EndPoint;
        internal string Region;
        internal long Created;
    }

    public class UdpSessionFilter : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public UdpSessionFillMode FillMode { get; set; }

        public void Add(string key, object value) { _values[key] = value; }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return _values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Map<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();

        public int Count { get { return _items.Count; } }

        internal void Add(TKey key, TValue value) { _items[key] = value; }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Photon.Bolt
{
    public enum UdpConnectionDisconnectReason
    {
        Disconnected,
        Timeout,
        MaxCcuExceeded
    }
}
