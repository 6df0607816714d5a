// Stand-in for Bolt's matchmaking over the Photon cloud: each hosted session is a file under BOLT_SESSIONS_DIR/<region>.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UdpKit;
using UdpKit.Platform.Photon;
using Debug = UnityEngine.Debug;

namespace Photon.Bolt.Matchmaking
{
    public class PhotonRoomProperties : IProtocolToken
    {
        internal readonly Dictionary<string, object> Custom = new Dictionary<string, object>();
        internal bool? Open;
        internal bool? Visible;

        public bool IsOpen { get { return Open ?? true; } set { Open = value; } }
        public bool IsVisible { get { return Visible ?? true; } set { Visible = value; } }

        public object this[string key] { set { Custom[key] = value; } }

        public void AddRoomProperty(string key, object value)
        {
            Custom[key] = value;
        }

        public void Write(UdpPacket packet)
        {
            packet.WriteInt(Custom.Count);
            foreach (var pair in Custom)
            {
                packet.WriteString(pair.Key);
                // Every custom value is written as invariant-culture text, so after Read an int or
                // bool property comes back as a string, unlike Photon room properties, which keep
                // their types.
                packet.WriteString(Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public void Read(UdpPacket packet)
        {
            int count = packet.ReadInt();
            for (int i = 0; i < count; i++)
            {
                Custom[packet.ReadString()] = packet.ReadString();
            }
        }
    }

    public static class BoltMatchmaking
    {
        /// <summary>
        /// What a session file holds.
        /// </summary>
        private class SessionFile
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Region { get; set; }
            public int Port { get; set; }
            public int Pid { get; set; }
            public long Created { get; set; }
            public bool IsOpen { get; set; }
            public bool IsVisible { get; set; }
            public int ConnectionsCurrent { get; set; }
            public int ConnectionsMax { get; set; }
            public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
        }

        private static SessionFile _hosted;
        private static string _joinedId;
        private static string _joinedRegion;
        private static PhotonSession _current;
        private static int _currentFrame = -1;
        private static string _listSignature;
        private static readonly Stopwatch _listClock = new Stopwatch();
        private static readonly System.Random _random = new System.Random();

        static BoltMatchmaking()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Stop();
        }

        public static UdpSession CurrentSession
        {
            get
            {
                if (_current != null && _currentFrame != BoltNetwork.Frame)
                {
                    _currentFrame = BoltNetwork.Frame;
                    var file = _hosted ?? Read(_joinedRegion, _joinedId);
                    if (file != null)
                    {
                        _current = ToSession(file);
                    }
                }
                return _current;
            }
        }

        public static Dictionary<string, object> CurrentMetadata
        {
            get
            {
                if (!BoltNetwork.IsRunning)
                {
                    return null;
                }
                return new Dictionary<string, object> { { "Region", Region() } };
            }
        }

        public static void CreateSession(string sessionName, IProtocolToken token = null)
        {
            if (!BoltNetwork.IsServer)
            {
                Debug.LogError("Only a server can create a session");
                return;
            }
            var region = Region();
            var file = new SessionFile
            {
                Id = Guid.NewGuid().ToString(),
                Name = sessionName,
                Region = region,
                Port = BoltNetwork.Port,
                Pid = Environment.ProcessId,
                Created = DateTime.UtcNow.Ticks,
                IsOpen = true,
                IsVisible = true,
                ConnectionsCurrent = 1
            };
            Apply(file, token as PhotonRoomProperties);
            if (ReadAll(region).Any(x => x.Name == sessionName))
            {
                var failed = ToSession(file);
                BoltNetwork.Later(() => BoltNetwork.Raise(l => l.SessionCreationFailed(failed, UdpSessionError.AlreadyExists)));
                return;
            }
            _hosted = file;
            Write(file);
            _current = ToSession(file);
            _currentFrame = BoltNetwork.Frame;
            var session = _current;
            BoltNetwork.Later(() => BoltNetwork.Raise(l => l.SessionCreatedOrUpdated(session)));
        }

        public static void UpdateSession(IProtocolToken token)
        {
            if (_hosted == null)
            {
                Debug.LogError("No hosted session to update");
                return;
            }
            Apply(_hosted, token as PhotonRoomProperties);
            Write(_hosted);
            _current = ToSession(_hosted);
            _currentFrame = BoltNetwork.Frame;
            var session = _current;
            BoltNetwork.Later(() => BoltNetwork.Raise(l => l.SessionCreatedOrUpdated(session)));
        }

        public static void JoinSession(UdpSession session, IProtocolToken token = null)
        {
            if (!BoltNetwork.IsClient || _joinedId != null)
            {
                Debug.LogError("Join needs a running client that is not in a session");
                return;
            }
            var file = Read(session.Region ?? Region(), session.Id.ToString());
            UdpSessionError? error = null;
            if (file == null)
            {
                error = UdpSessionError.DoesNotExist;
            }
            else if (!file.IsOpen)
            {
                error = UdpSessionError.IsClosed;
            }
            else
            {
                try
                {
                    BoltNetwork.Connect(new UdpEndPoint(new UdpIPv4Address("127.0.0.1"), (ushort)file.Port), token);
                }
                catch (Exception)
                {
                    error = UdpSessionError.DoesNotExist;
                }
            }
            if (error != null)
            {
                var reason = error.Value;
                BoltNetwork.Later(() => BoltNetwork.Raise(l => l.SessionConnectFailed(session, token, reason)));
                return;
            }
            _joinedId = file.Id;
            _joinedRegion = file.Region;
            _current = ToSession(file);
            _currentFrame = BoltNetwork.Frame;
        }

        public static void JoinRandomSession(UdpSessionFilter filter, IProtocolToken token = null)
        {
            var candidates = BoltNetwork.IsClient ? ReadAll(Region()).Where(x => x.IsOpen && x.IsVisible && (x.ConnectionsMax <= 0 || x.ConnectionsCurrent < x.ConnectionsMax)
                && filter.All(f => x.Properties.TryGetValue(f.Key, out var value) && value == Text(f.Value))).ToList() : new List<SessionFile>();
            if (candidates.Count == 0)
            {
                BoltNetwork.Later(() => BoltNetwork.Raise(l => l.SessionConnectFailed(null, token, UdpSessionError.DoesNotExist)));
                return;
            }
            JoinSession(ToSession(candidates[_random.Next(candidates.Count)]), token);
        }

        /// <summary>
        /// Raises SessionListUpdated when the region's sessions change, and for a listener that was
        /// added (once it has had a frame to start).
        /// </summary>
        internal static void PollSessionList()
        {
            bool fresh = BoltNetwork.ListenerAddedFrame >= 0 && BoltNetwork.Frame > BoltNetwork.ListenerAddedFrame + 1;
            // The session folder is polled at most every 500 ms of wall-clock time, unless a
            // listener was just added. Bolt instead gets room list updates pushed from the Photon
            // lobby.
            if (!fresh && _listClock.IsRunning && _listClock.ElapsedMilliseconds < 500)
            {
                return;
            }
            _listClock.Restart();
            var files = ReadAll(Region()).Where(x => x.IsVisible).OrderBy(x => x.Created).ToList();
            string signature = string.Join("|", files.Select(x => x.Id + ":" + x.ConnectionsCurrent + ":" + x.IsOpen + ":" + string.Join(",", x.Properties.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value))));
            if (signature == _listSignature && !fresh)
            {
                return;
            }
            if (fresh)
            {
                BoltNetwork.ListenerAddedFrame = -1;
            }
            _listSignature = signature;
            var map = new Map<Guid, UdpSession>();
            foreach (var file in files)
            {
                var session = ToSession(file);
                map.Add(session.Id, session);
            }
            BoltNetwork.Raise(l => l.SessionListUpdated(map));
        }

        internal static void UpdatePlayerCount(int count)
        {
            if (_hosted != null)
            {
                _hosted.ConnectionsCurrent = count;
                Write(_hosted);
            }
        }

        internal static void LeaveSession()
        {
            _joinedId = null;
            _joinedRegion = null;
            _current = null;
        }

        internal static void Stop()
        {
            if (_hosted != null)
            {
                try
                {
                    File.Delete(PathOf(_hosted.Region, _hosted.Id));
                }
                catch (Exception)
                {
                }
            }
            _hosted = null;
            _listSignature = null;
            _listClock.Reset();
            LeaveSession();
        }

        private static string Region()
        {
            var config = BoltNetwork.Platform == null ? null : BoltNetwork.Platform.Config;
            return config == null || config.Region == null ? "eu" : config.Region.Code;
        }

        private static string Folder(string region)
        {
            string root = Environment.GetEnvironmentVariable("BOLT_SESSIONS_DIR");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Path.GetTempPath(), "bolt-sessions");
            }
            return Path.Combine(root, region);
        }

        private static string PathOf(string region, string id)
        {
            return Path.Combine(Folder(region), id + ".json");
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static void Apply(SessionFile file, PhotonRoomProperties properties)
        {
            if (properties == null)
            {
                return;
            }
            file.IsOpen = properties.Open ?? file.IsOpen;
            file.IsVisible = properties.Visible ?? file.IsVisible;
            foreach (var pair in properties.Custom)
            {
                // Apply goes through the same text conversion, so JoinRandomSession matches a
                // filter value against the stored string and not against the typed value.
                file.Properties[pair.Key] = Text(pair.Value);
            }
            if (file.Properties.TryGetValue("MaxPlayers", out var max) && int.TryParse(max, out var maxPlayers))
            {
                file.ConnectionsMax = maxPlayers;
            }
        }

        private static void Write(SessionFile file)
        {
            Directory.CreateDirectory(Folder(file.Region));
            string path = PathOf(file.Region, file.Id);
            string temp = path + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(file));
            File.Move(temp, path, true);
        }

        private static SessionFile Read(string region, string id)
        {
            if (region == null || id == null)
            {
                return null;
            }
            return Load(PathOf(region, id));
        }

        private static List<SessionFile> ReadAll(string region)
        {
            string folder = Folder(region);
            if (!Directory.Exists(folder))
            {
                return new List<SessionFile>();
            }
            return Directory.GetFiles(folder, "*.json").Select(Load).Where(x => x != null).ToList();
        }

        /// <summary>
        /// Reads a session file; a file left by a host process that is gone is deleted.
        /// </summary>
        private static SessionFile Load(string path)
        {
            SessionFile file;
            try
            {
                file = JsonSerializer.Deserialize<SessionFile>(File.ReadAllText(path));
            }
            catch (Exception)
            {
                return null;
            }
            if (file == null)
            {
                return null;
            }
            if (!Alive(file.Pid))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                }
                return null;
            }
            return file;
        }

        private static bool Alive(int pid)
        {
            try
            {
                using (var process = Process.GetProcessById(pid))
                {
                    return !process.HasExited;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static PhotonSession ToSession(SessionFile file)
        {
            var session = new PhotonSession
            {
                Id = Guid.Parse(file.Id),
                HostName = file.Name,
                ConnectionsCurrent = file.ConnectionsCurrent,
                ConnectionsMax = file.ConnectionsMax,
                EndPoint = new UdpEndPoint(new UdpIPv4Address("127.0.0.1"), (ushort)file.Port),
                Region = file.Region,
                Created = file.Created
            };
            foreach (var pair in file.Properties)
            {
                session.Properties[pair.Key] = pair.Value;
            }
            return session;
        }
    }
}
