// Stand-in for Photon Bolt's wire layer (Photon.Bolt.Utils): length-prefixed frames over a loopback TCP stream.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UdpKit;
using UnityEngine;

namespace Photon.Bolt.Utils
{
    internal enum Msg : byte
    {
        ConnectRequest,
        Accept,
        Refuse,
        Disconnect,
        SceneLoad,
        EntityCreate,
        EntityState,
        EntityTransform,
        EntityDestroy,
        Event
    }

    /// <summary>
    /// One TCP stream; a background thread reads whole frames into a queue that the frame loop drains.
    /// </summary>
    internal class Peer
    {
        /// <summary>
        /// Traffic here runs over one TCP stream per peer, while Bolt sends its packets over UDP
        /// through UdpKit.
        /// </summary>
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly ConcurrentQueue<byte[]> _incoming = new ConcurrentQueue<byte[]>();
        private readonly object _sendLock = new object();
        private volatile bool _closed;

        public readonly UdpEndPoint RemoteEndPoint;

        public Peer(TcpClient client)
        {
            _client = client;
            _client.NoDelay = true;
            _stream = client.GetStream();
            RemoteEndPoint = UdpEndPoint.From(client.Client.RemoteEndPoint);
            var thread = new Thread(ReadLoop) { IsBackground = true, Name = "bolt-peer" };
            thread.Start();
        }

        public bool Closed { get { return _closed && _incoming.IsEmpty; } }

        public bool TryReceive(out byte[] frame) { return _incoming.TryDequeue(out frame); }

        public void Send(byte[] frame)
        {
            if (_closed)
            {
                return;
            }
            try
            {
                lock (_sendLock)
                {
                    _stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
                    _stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                _closed = true;
            }
        }

        /// <summary>
        /// Sends what is queued, then ends the stream; the socket closes when the other side ends too.
        /// </summary>
        public void Close()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            try
            {
                _client.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
            }
            System.Threading.Tasks.Task.Delay(2000).ContinueWith(_ => _client.Close());
        }

        private void ReadLoop()
        {
            try
            {
                var header = new byte[4];
                while (ReadExactly(header))
                {
                    var frame = new byte[BitConverter.ToInt32(header, 0)];
                    if (!ReadExactly(frame))
                    {
                        break;
                    }
                    _incoming.Enqueue(frame);
                }
            }
            catch (Exception)
            {
            }
            _closed = true;
            _client.Close();
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = _stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }

    /// <summary>
    /// Writes one message: a type byte, then typed values (tokens by class name, entities by network id).
    /// </summary>
    internal class FrameWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();
        public readonly BinaryWriter W;

        public FrameWriter(Msg type)
        {
            W = new BinaryWriter(_stream);
            W.Write((byte)type);
        }

        public byte[] ToArray()
        {
            W.Flush();
            return _stream.ToArray();
        }

        public void Vector(Vector3 v)
        {
            W.Write(v.x);
            W.Write(v.y);
            W.Write(v.z);
        }

        public void Rotation(Quaternion q)
        {
            W.Write(q.x);
            W.Write(q.y);
            W.Write(q.z);
            W.Write(q.w);
        }

        public void Token(IProtocolToken token)
        {
            if (token == null)
            {
                W.Write("");
                return;
            }
            W.Write(BoltNetwork.TokenName(token.GetType()));
            var packet = new UdpPacket();
            token.Write(packet);
            var bytes = packet.ToArray();
            W.Write(bytes.Length);
            W.Write(bytes);
        }

        public void Value(object value)
        {
            switch (value)
            {
                case null: W.Write((byte)0); break;
                case int i: W.Write((byte)1); W.Write(i); break;
                case float f: W.Write((byte)2); W.Write(f); break;
                case bool b: W.Write((byte)3); W.Write(b); break;
                case string s: W.Write((byte)4); W.Write(s); break;
                case Vector3 v: W.Write((byte)5); Vector(v); break;
                case Quaternion q: W.Write((byte)6); Rotation(q); break;
                case Color c: W.Write((byte)7); W.Write(c.r); W.Write(c.g); W.Write(c.b); W.Write(c.a); break;
                case BoltEntity e: W.Write((byte)8); W.Write(e != null ? e.Id : 0UL); break;
                case IProtocolToken t: W.Write((byte)9); Token(t); break;
                default: throw new NotSupportedException("Bolt cannot send a value of type " + value.GetType());
            }
        }

        public void Values(Dictionary<string, object> values)
        {
            W.Write(values.Count);
            foreach (var pair in values)
            {
                W.Write(pair.Key);
                Value(pair.Value);
            }
        }
    }

    internal class FrameReader
    {
        public readonly BinaryReader R;
        public readonly Msg Type;

        public FrameReader(byte[] frame)
        {
            R = new BinaryReader(new MemoryStream(frame));
            Type = (Msg)R.ReadByte();
        }

        public Vector3 Vector() { return new Vector3(R.ReadSingle(), R.ReadSingle(), R.ReadSingle()); }

        public Quaternion Rotation() { return new Quaternion(R.ReadSingle(), R.ReadSingle(), R.ReadSingle(), R.ReadSingle()); }

        public IProtocolToken Token()
        {
            string name = R.ReadString();
            if (name == "")
            {
                return null;
            }
            var bytes = R.ReadBytes(R.ReadInt32());
            var token = (IProtocolToken)Activator.CreateInstance(BoltNetwork.TokenType(name));
            token.Read(new UdpPacket(bytes));
            return token;
        }

        public object Value()
        {
            switch (R.ReadByte())
            {
                case 1: return R.ReadInt32();
                case 2: return R.ReadSingle();
                case 3: return R.ReadBoolean();
                case 4: return R.ReadString();
                case 5: return Vector();
                case 6: return Rotation();
                case 7: return new Color(R.ReadSingle(), R.ReadSingle(), R.ReadSingle(), R.ReadSingle());
                case 8: return BoltNetwork.FindEntity(R.ReadUInt64());
                case 9: return Token();
                default: return null;
            }
        }

        public Dictionary<string, object> Values()
        {
            int count = R.ReadInt32();
            var values = new Dictionary<string, object>();
            for (int i = 0; i < count; i++)
            {
                string key = R.ReadString();
                values[key] = Value();
            }
            return values;
        }
    }
}
