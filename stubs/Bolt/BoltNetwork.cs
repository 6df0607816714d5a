// Stand-in for Photon Bolt's runtime (BoltLauncher, BoltNetwork): server and clients on 127.0.0.1 over TCP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Photon.Bolt.Events;
using Photon.Bolt.Matchmaking;
using Photon.Bolt.Utils;
using UdpKit;
using UdpKit.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Bolt
{
    public static class BoltLauncher
    {
        public static void StartServer()
        {
            BoltNetwork.Start(true);
        }

        public static void StartClient()
        {
            BoltNetwork.Start(false);
        }

        public static void Shutdown()
        {
            BoltNetwork.Shutdown();
        }

        public static void SetUdpPlatform(PhotonPlatform platform)
        {
            BoltNetwork.Platform = platform;
        }
    }

    public static class BoltNetwork
    {
        private enum Mode
        {
            None,
            Server,
            Client
        }

        private class PrefabEntry
        {
            public GameObject Prefab;
            public bool Persistent;
        }

        private class PendingPeer
        {
            public Peer Peer;
            public IProtocolToken Token;
        }

        private static Mode _mode;
        private static int _frame;
        private static bool _startDonePending;
        private static TcpListener _listener;
        private static readonly List<PendingPeer> _pending = new List<PendingPeer>();
        private static readonly List<BoltConnection> _clients = new List<BoltConnection>();
        private static BoltConnection _server;
        private static Peer _serverPeer;
        private static uint _nextConnectionId;
        private static uint _localPeerId;
        private static ulong _nextEntity;
        private static readonly Dictionary<ulong, BoltEntity> _entities = new Dictionary<ulong, BoltEntity>();
        private static readonly Dictionary<PrefabId, PrefabEntry> _prefabs = new Dictionary<PrefabId, PrefabEntry>();
        private static readonly Dictionary<string, Type> _tokenTypes = new Dictionary<string, Type>();
        private static readonly List<GlobalEventListenerBase> _listeners = new List<GlobalEventListenerBase>();
        private static readonly Queue<Event> _localEvents = new Queue<Event>();
        private static readonly List<Action> _later = new List<Action>();
        private static readonly List<Action> _shutdownDone = new List<Action>();
        private static float _shutdownDoneAt;
        private static GameObject _behaviours;
        private static int _sceneSeq;
        private static string _currentScene;
        private static IProtocolToken _currentSceneToken;
        private static bool _loading;
        private static bool _loaded;
        private static string _loadingScene;
        private static IProtocolToken _loadingToken;

        internal static PhotonPlatform Platform;
        internal static int ListenerAddedFrame = -1;
        internal static int Port { get { return _listener == null ? 0 : ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        static BoltNetwork()
        {
            EngineLoop.BeforeFrame += Poll;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        public static bool IsServer { get { return _mode == Mode.Server; } }
        public static bool IsClient { get { return _mode == Mode.Client; } }
        public static bool IsRunning { get { return _mode != Mode.None; } }
        public static bool IsConnected { get { return IsServer || (IsClient && _server != null); } }
        public static int Frame { get { return _frame; } }

        public static IEnumerable<BoltEntity> Entities
        {
            get { return _entities.Values.Where(x => x != null).ToList(); }
        }

        /// <summary>
        /// Registers the prefab that BoltNetwork.Instantiate creates for an id; a persistent prefab's
        /// copies survive scene loads (the player entity).
        /// </summary>
        public static void RegisterPrefab(PrefabId id, GameObject prefab, bool persistThroughSceneLoads = false)
        {
            if (prefab.GetComponent<BoltEntity>() == null)
            {
                prefab.AddComponent<BoltEntity>();
            }
            _prefabs[id] = new PrefabEntry { Prefab = prefab, Persistent = persistThroughSceneLoads };
        }

        public static void RegisterTokenClass<T>() where T : IProtocolToken, new()
        {
            _tokenTypes[typeof(T).FullName] = typeof(T);
        }

        internal static string TokenName(Type type)
        {
            if (!_tokenTypes.ContainsKey(type.FullName))
            {
                throw new InvalidOperationException("Bolt token class not registered: " + type.FullName);
            }
            return type.FullName;
        }

        internal static Type TokenType(string name)
        {
            if (!_tokenTypes.TryGetValue(name, out var type))
            {
                throw new InvalidOperationException("Bolt token class not registered: " + name);
            }
            return type;
        }

        public static void AddGlobalEventListener(MonoBehaviour listener)
        {
            var global = listener as GlobalEventListenerBase;
            if (global != null && !_listeners.Contains(global))
            {
                _listeners.Add(global);
                ListenerAddedFrame = _frame;
            }
        }

        internal static void RemoveGlobalEventListener(GlobalEventListenerBase listener)
        {
            _listeners.Remove(listener);
        }

        internal static void Raise(Action<GlobalEventListenerBase> callback)
        {
            foreach (var listener in Listeners())
            {
                try
                {
                    callback(listener);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        private static List<GlobalEventListenerBase> Listeners()
        {
            _listeners.RemoveAll(x => x == null);
            return _listeners.ToList();
        }

        internal static void Later(Action action)
        {
            _later.Add(action);
        }

        // ---------------------------------------------------------------- start and shutdown

        internal static void Start(bool server)
        {
            if (IsRunning)
            {
                Debug.LogError("Bolt is already running");
                return;
            }
            _frame = 0;
            ListenerAddedFrame = 0;
            _sceneSeq = 0;
            _currentScene = null;
            _currentSceneToken = null;
            _loading = false;
            _loaded = false;
            _nextEntity = 0;
            if (server)
            {
                // Traffic here runs over TCP on the loopback address, and the port is picked by
                // the system (port 0). Bolt sends over UDP through UdpKit.
                _listener = new TcpListener(IPAddress.Loopback, 0);
                _listener.Start();
                _mode = Mode.Server;
                _localPeerId = 0;
                _nextConnectionId = 2;
            }
            else
            {
                _mode = Mode.Client;
                _localPeerId = 0x80000000u | (uint)Environment.ProcessId;
            }
            _behaviours = new GameObject("BoltGlobalBehaviours");
            UnityEngine.Object.DontDestroyOnLoad(_behaviours);
            // Every non-abstract MonoBehaviour marked with BoltGlobalBehaviour is added at start,
            // on server and client alike. In Bolt, that attribute can limit a behaviour to one
            // network mode or to named scenes.
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes))
            {
                if (type.IsDefined(typeof(BoltGlobalBehaviourAttribute), false) && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    _behaviours.AddComponent(type);
                }
            }
            Raise(l => l.BoltStartBegin());
            _startDonePending = true;
        }

        private static IEnumerable<Type> SafeTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }

        public static void Shutdown()
        {
            ShutdownWith(UdpConnectionDisconnectReason.Disconnected);
        }

        public static void ShutdownImmediate()
        {
            ShutdownWith(UdpConnectionDisconnectReason.Disconnected, 0f);
        }

        /// <summary>
        /// Closes every link at once; the callbacks registered in BoltShutdownBegin run when the
        /// shutdown is done, a second of game time later (at once for ShutdownImmediate).
        /// </summary>
        private static void ShutdownWith(UdpConnectionDisconnectReason reason, float duration = 1f)
        {
            if (!IsRunning)
            {
                return;
            }
            var done = new List<Action>();
            Raise(l => l.BoltShutdownBegin(callback => done.Add(callback), reason));
            var bye = new FrameWriter(Msg.Disconnect);
            bye.Token(null);
            bye.W.Write((byte)reason);
            var frame = bye.ToArray();
            foreach (var connection in _clients)
            {
                connection.Peer.Send(frame);
                connection.Peer.Close();
            }
            foreach (var pending in _pending)
            {
                pending.Peer.Close();
            }
            if (_serverPeer != null)
            {
                _serverPeer.Send(frame);
                _serverPeer.Close();
            }
            if (_listener != null)
            {
                _listener.Stop();
            }
            BoltMatchmaking.Stop();
            _mode = Mode.None;
            _clients.Clear();
            _pending.Clear();
            _localEvents.Clear();
            _later.Clear();
            _server = null;
            _serverPeer = null;
            _listener = null;
            _loading = false;
            _loaded = false;
            _currentScene = null;
            foreach (var entity in _entities.Values.ToList())
            {
                Detach(entity);
                if (entity != null)
                {
                    UnityEngine.Object.Destroy(entity.gameObject);
                }
            }
            _entities.Clear();
            if (_behaviours != null)
            {
                UnityEngine.Object.Destroy(_behaviours);
                _behaviours = null;
            }
            _shutdownDone.AddRange(done);
            _shutdownDoneAt = Time.time + duration;
        }

        // ---------------------------------------------------------------- the frame loop

        private static void Poll()
        {
            if (_shutdownDone.Count > 0 && Time.time >= _shutdownDoneAt)
            {
                _later.AddRange(_shutdownDone);
                _shutdownDone.Clear();
            }
            var later = _later.ToArray();
            _later.Clear();
            foreach (var action in later)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            if (!IsRunning)
            {
                return;
            }
            // Frame advances once per pass of the engine loop here, unlike Bolt, which counts
            // fixed-step simulation frames.
            _frame++;
            if (_loaded)
            {
                FinishSceneLoad();
            }
            if (_startDonePending)
            {
                _startDonePending = false;
                Raise(l => l.BoltStartDone());
            }
            if (IsServer)
            {
                PollServer();
            }
            else if (IsClient)
            {
                PollClient();
            }
            if (!IsRunning)
            {
                return;
            }
            while (_localEvents.Count > 0)
            {
                EventDispatcher.Raise(_localEvents.Dequeue(), Listeners());
            }
            foreach (var entity in _entities.Values.ToList())
            {
                if (entity != null && entity.Live && entity.Owner)
                {
                    SendTransforms(entity);
                    foreach (var behaviour in entity.GetComponentsInChildren<EntityBehaviour>(true))
                    {
                        try
                        {
                            behaviour.SimulateOwner();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                        }
                    }
                }
            }
        }

        private static void PollServer()
        {
            while (_listener != null && _listener.Pending())
            {
                _pending.Add(new PendingPeer { Peer = new Peer(_listener.AcceptTcpClient()) });
            }
            foreach (var pending in _pending.ToList())
            {
                while (IsServer && _pending.Contains(pending) && pending.Peer.TryReceive(out var frame))
                {
                    var reader = new FrameReader(frame);
                    if (reader.Type == Msg.ConnectRequest)
                    {
                        pending.Token = reader.Token();
                        var endpoint = pending.Peer.RemoteEndPoint;
                        var token = pending.Token;
                        // Every request waits here for an explicit Accept or Refuse, as under
                        // Bolt's manual accept mode, even though Bolt can also accept connections
                        // automatically. A request that nobody answers stays in the pending list
                        // until its peer closes.
                        Raise(l => l.ConnectRequest(endpoint, token));
                    }
                    else if (reader.Type == Msg.Disconnect)
                    {
                        pending.Peer.Close();
                    }
                }
                if (pending.Peer.Closed)
                {
                    _pending.Remove(pending);
                }
            }
            foreach (var connection in _clients.ToList())
            {
                while (IsServer && !_loading && _clients.Contains(connection) && connection.Peer.TryReceive(out var frame))
                {
                    Handle(connection, frame);
                }
                if (IsServer && _clients.Contains(connection) && connection.Peer.Closed)
                {
                    DropClient(connection, UdpConnectionDisconnectReason.Timeout);
                }
            }
        }

        private static void PollClient()
        {
            if (_serverPeer == null)
            {
                BoltMatchmaking.PollSessionList();
                return;
            }
            while (IsClient && _serverPeer != null && !_loading && _serverPeer.TryReceive(out var frame))
            {
                Handle(_server, frame);
            }
            if (IsClient && _serverPeer != null && _serverPeer.Closed)
            {
                LoseServer(null, UdpConnectionDisconnectReason.Timeout);
            }
        }

        // ---------------------------------------------------------------- connections

        internal static void Connect(UdpEndPoint endpoint, IProtocolToken token)
        {
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, endpoint.Port);
            _serverPeer = new Peer(client);
            var request = new FrameWriter(Msg.ConnectRequest);
            request.Token(token);
            _serverPeer.Send(request.ToArray());
        }

        public static void Accept(UdpEndPoint endpoint)
        {
            Accept(endpoint, null);
        }

        public static void Accept(UdpEndPoint endpoint, IProtocolToken acceptToken)
        {
            var pending = _pending.FirstOrDefault(x => x.Peer.RemoteEndPoint.Equals(endpoint));
            if (pending == null || !IsServer)
            {
                return;
            }
            _pending.Remove(pending);
            var connection = new BoltConnection(_nextConnectionId++, pending.Peer);
            _clients.Add(connection);
            var accept = new FrameWriter(Msg.Accept);
            accept.W.Write(connection.ConnectionId);
            accept.Token(acceptToken);
            connection.Peer.Send(accept.ToArray());
            if (_currentScene != null)
            {
                connection.Peer.Send(SceneLoadFrame(_currentScene, _currentSceneToken));
            }
            foreach (var entity in _entities.Values)
            {
                if (entity != null && entity.Live)
                {
                    connection.Peer.Send(CreateFrame(entity));
                }
            }
            BoltMatchmaking.UpdatePlayerCount(_clients.Count + 1);
            Later(() => Raise(l => l.Connected(connection)));
        }

        public static void Refuse(UdpEndPoint endpoint)
        {
            var pending = _pending.FirstOrDefault(x => x.Peer.RemoteEndPoint.Equals(endpoint));
            if (pending == null || !IsServer)
            {
                return;
            }
            _pending.Remove(pending);
            var refuse = new FrameWriter(Msg.Refuse);
            refuse.Token(null);
            pending.Peer.Send(refuse.ToArray());
            pending.Peer.Close();
        }

        internal static void DisconnectConnection(BoltConnection connection, IProtocolToken token, UdpConnectionDisconnectReason reason)
        {
            if (IsServer && _clients.Contains(connection))
            {
                var bye = new FrameWriter(Msg.Disconnect);
                bye.Token(token);
                bye.W.Write((byte)reason);
                connection.Peer.Send(bye.ToArray());
                DropClient(connection, reason);
            }
            else if (IsClient && connection == _server)
            {
                Shutdown();
            }
        }

        private static void DropClient(BoltConnection connection, UdpConnectionDisconnectReason reason)
        {
            _clients.Remove(connection);
            connection.Peer.Close();
            foreach (var entity in _entities.Values.ToList())
            {
                if (entity != null && entity.Source == connection)
                {
                    DestroyEverywhere(entity, null);
                }
            }
            BoltMatchmaking.UpdatePlayerCount(_clients.Count + 1);
            Raise(l => l.Disconnected(connection));
        }

        private static void LoseServer(IProtocolToken token, UdpConnectionDisconnectReason reason)
        {
            var connection = _server;
            if (connection != null)
            {
                connection.DisconnectToken = token;
                Raise(l => l.Disconnected(connection));
            }
            ShutdownWith(reason);
        }

        // ---------------------------------------------------------------- messages

        private static void Handle(BoltConnection from, byte[] frame)
        {
            var reader = new FrameReader(frame);
            switch (reader.Type)
            {
                case Msg.Accept:
                {
                    _localPeerId = reader.R.ReadUInt32();
                    _server = new BoltConnection(_localPeerId, _serverPeer) { AcceptToken = reader.Token() };
                    var connection = _server;
                    Raise(l => l.Connected(connection));
                    break;
                }
                case Msg.Refuse:
                {
                    var token = reader.Token();
                    var endpoint = _serverPeer.RemoteEndPoint;
                    _serverPeer.Close();
                    _serverPeer = null;
                    BoltMatchmaking.LeaveSession();
                    Raise(l => l.ConnectRefused(endpoint, token));
                    break;
                }
                case Msg.Disconnect:
                {
                    var token = reader.Token();
                    var reason = (UdpConnectionDisconnectReason)reader.R.ReadByte();
                    if (IsServer)
                    {
                        from.DisconnectToken = token;
                        DropClient(from, reason);
                    }
                    else if (_server == null)
                    {
                        ShutdownWith(reason);
                    }
                    else
                    {
                        LoseServer(token, reason);
                    }
                    break;
                }
                case Msg.SceneLoad:
                {
                    string scene = reader.R.ReadString();
                    var token = reader.Token();
                    _sceneSeq = reader.R.ReadInt32();
                    BeginSceneLoad(scene, token);
                    break;
                }
                case Msg.EntityCreate:
                    ReceiveCreate(from, frame, reader);
                    break;
                case Msg.EntityState:
                {
                    var entity = FindEntity(reader.R.ReadUInt64());
                    string name = reader.R.ReadString();
                    var value = reader.Value();
                    if (entity != null && entity.Live && !entity.Owner)
                    {
                        entity.State.Apply(name, value);
                    }
                    Relay(from, frame);
                    break;
                }
                case Msg.EntityTransform:
                {
                    var entity = FindEntity(reader.R.ReadUInt64());
                    string name = reader.R.ReadString();
                    var position = reader.Vector();
                    var rotation = reader.Rotation();
                    if (entity != null && entity.Live && !entity.Owner && entity.State != null)
                    {
                        entity.State.TransformFor(name).Apply(position, rotation);
                    }
                    Relay(from, frame);
                    break;
                }
                case Msg.EntityDestroy:
                {
                    var entity = FindEntity(reader.R.ReadUInt64());
                    if (entity != null)
                    {
                        DestroyEverywhere(entity, from);
                    }
                    else
                    {
                        Relay(from, frame);
                    }
                    break;
                }
                case Msg.Event:
                    ReceiveEvent(from, frame, reader);
                    break;
            }
        }

        /// <summary>
        /// The server passes a client's message on to every other client.
        /// </summary>
        private static void Relay(BoltConnection from, byte[] frame)
        {
            if (!IsServer)
            {
                return;
            }
            foreach (var connection in _clients)
            {
                if (connection != from)
                {
                    connection.Peer.Send(frame);
                }
            }
        }

        /// <summary>
        /// A frame from this peer: the server sends it to every client, a client to the server.
        /// </summary>
        private static void Broadcast(byte[] frame)
        {
            if (IsServer)
            {
                foreach (var connection in _clients)
                {
                    connection.Peer.Send(frame);
                }
            }
            else if (_serverPeer != null)
            {
                _serverPeer.Send(frame);
            }
        }

        // ---------------------------------------------------------------- scenes

        public static void LoadScene(string scene)
        {
            LoadScene(scene, null);
        }

        public static void LoadScene(string scene, IProtocolToken token)
        {
            if (!IsServer)
            {
                Debug.LogError("Only the server can load a scene");
                return;
            }
            _sceneSeq++;
            _currentScene = scene;
            _currentSceneToken = token;
            Broadcast(SceneLoadFrame(scene, token));
            BeginSceneLoad(scene, token);
        }

        private static byte[] SceneLoadFrame(string scene, IProtocolToken token)
        {
            var writer = new FrameWriter(Msg.SceneLoad);
            writer.W.Write(scene);
            writer.Token(token);
            writer.W.Write(_sceneSeq);
            return writer.ToArray();
        }

        private static void BeginSceneLoad(string scene, IProtocolToken token)
        {
            while (_localEvents.Count > 0)
            {
                EventDispatcher.Raise(_localEvents.Dequeue(), Listeners());
            }
            _loading = true;
            _loaded = false;
            _loadingScene = scene;
            _loadingToken = token;
            Raise(l => l.SceneLoadLocalBegin(scene, token));
            foreach (var entity in _entities.Values.ToList())
            {
                if (entity == null || !entity.Persistent)
                {
                    Detach(entity);
                    if (entity != null)
                    {
                        UnityEngine.Object.Destroy(entity.gameObject);
                    }
                }
            }
            SceneManager.LoadScene(scene);
        }

        /// <summary>
        /// The load is done once every sceneLoaded handler has run; SceneLoadLocalDone follows at the
        /// start of the next frame.
        /// </summary>
        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (IsRunning && _loading && scene.name == _loadingScene)
            {
                _loaded = true;
            }
        }

        private static void FinishSceneLoad()
        {
            _loading = false;
            _loaded = false;
            string scene = _loadingScene;
            var token = _loadingToken;
            Raise(l => l.SceneLoadLocalDone(scene, token));
        }

        // ---------------------------------------------------------------- entities

        public static BoltEntity Instantiate(PrefabId prefabId)
        {
            return Instantiate(prefabId, (IProtocolToken)null);
        }

        public static BoltEntity Instantiate(PrefabId prefabId, IProtocolToken token)
        {
            if (!_prefabs.TryGetValue(prefabId, out var entry))
            {
                throw new InvalidOperationException("No prefab registered for " + prefabId);
            }
            return Instantiate(prefabId, token, entry.Prefab.transform.position, entry.Prefab.transform.rotation);
        }

        public static BoltEntity Instantiate(PrefabId prefabId, Vector3 position, Quaternion rotation)
        {
            return Instantiate(prefabId, null, position, rotation);
        }

        public static BoltEntity Instantiate(PrefabId prefabId, IProtocolToken token, Vector3 position, Quaternion rotation)
        {
            if (!IsRunning)
            {
                Debug.LogError("Bolt is not running");
                return null;
            }
            if (!_prefabs.ContainsKey(prefabId))
            {
                throw new InvalidOperationException("No prefab registered for " + prefabId);
            }
            ulong id = ((ulong)_localPeerId << 32) | ++_nextEntity;
            var entity = Spawn(id, prefabId, true, null, token, position, rotation, _sceneSeq);
            Attach(entity, null);
            entity.Announced = true;
            if (IsServer || _server != null)
            {
                Broadcast(CreateFrame(entity));
            }
            return entity;
        }

        private static BoltEntity Spawn(ulong id, PrefabId prefabId, bool owner, BoltConnection source, IProtocolToken token, Vector3 position, Quaternion rotation, int sceneSeq)
        {
            var entry = _prefabs[prefabId];
            var go = UnityEngine.Object.Instantiate(entry.Prefab, position, rotation);
            if (entry.Persistent)
            {
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            var entity = go.GetComponent<BoltEntity>();
            entity.Id = id;
            entity.Prefab = prefabId;
            entity.Persistent = entry.Persistent;
            entity.Owner = owner;
            entity.Source = source;
            entity.AttachToken = token;
            entity.SceneSeq = sceneSeq;
            entity.State = NewState(go);
            if (entity.State != null)
            {
                entity.State.Entity = entity;
            }
            return entity;
        }

        /// <summary>
        /// The state class comes from the generated code: the class implementing the state interface
        /// that the entity's behaviours name.
        /// </summary>
        private static NetworkState NewState(GameObject go)
        {
            foreach (var behaviour in go.GetComponentsInChildren<EntityBehaviour>(true))
            {
                for (var type = behaviour.GetType(); type != null; type = type.BaseType)
                {
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EntityBehaviour<>))
                    {
                        var stateInterface = type.GetGenericArguments()[0];
                        var stateClass = SafeTypes(stateInterface.Assembly).FirstOrDefault(x => !x.IsAbstract && !x.IsInterface && typeof(NetworkState).IsAssignableFrom(x) && stateInterface.IsAssignableFrom(x));
                        if (stateClass != null)
                        {
                            return (NetworkState)Activator.CreateInstance(stateClass);
                        }
                    }
                }
            }
            return null;
        }

        private static void Attach(BoltEntity entity, Dictionary<string, object> snapshot)
        {
            _entities[entity.Id] = entity;
            entity.Live = true;
            if (snapshot != null && entity.State != null)
            {
                entity.State.Load(snapshot);
            }
            foreach (var behaviour in entity.GetComponentsInChildren<EntityBehaviour>(true))
            {
                try
                {
                    behaviour.Attached();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            if (snapshot != null && entity.State != null)
            {
                foreach (var name in snapshot.Keys)
                {
                    entity.State.Fire(name);
                }
            }
            Raise(l => l.EntityAttached(entity));
        }

        internal static void Detach(BoltEntity entity)
        {
            _entities.Remove(entity.Id);
            if (entity == null || !entity.Live)
            {
                return;
            }
            entity.Live = false;
            foreach (var behaviour in entity.GetComponentsInChildren<EntityBehaviour>(true))
            {
                try
                {
                    behaviour.Detached();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            Raise(l => l.EntityDetached(entity));
        }

        private static byte[] CreateFrame(BoltEntity entity)
        {
            var writer = new FrameWriter(Msg.EntityCreate);
            writer.W.Write(entity.Id);
            writer.W.Write(entity.Prefab.Value);
            writer.W.Write(entity.SceneSeq);
            writer.Vector(entity.transform.position);
            writer.Rotation(entity.transform.rotation);
            writer.Token(entity.AttachToken);
            writer.Values(entity.State != null ? entity.State.Snapshot() : new Dictionary<string, object>());
            var bound = entity.State == null ? new List<NetworkTransform>() : entity.State.Transforms.Values.Where(x => x.Target != null).ToList();
            writer.W.Write(bound.Count);
            foreach (var transform in bound)
            {
                writer.W.Write(transform.Name);
                writer.Vector(transform.Target.localPosition);
                writer.Rotation(transform.Target.localRotation);
            }
            return writer.ToArray();
        }

        private static void ReceiveCreate(BoltConnection from, byte[] frame, FrameReader reader)
        {
            ulong id = reader.R.ReadUInt64();
            var prefabId = new PrefabId(reader.R.ReadInt32());
            int sceneSeq = reader.R.ReadInt32();
            var position = reader.Vector();
            var rotation = reader.Rotation();
            var token = reader.Token();
            var snapshot = reader.Values();
            var transforms = new List<(string, Vector3, Quaternion)>();
            for (int count = reader.R.ReadInt32(); count > 0; count--)
            {
                transforms.Add((reader.R.ReadString(), reader.Vector(), reader.Rotation()));
            }
            if (_entities.ContainsKey(id) || !_prefabs.TryGetValue(prefabId, out var entry))
            {
                return;
            }
            if (!entry.Persistent && sceneSeq != _sceneSeq)
            {
                return;
            }
            var entity = Spawn(id, prefabId, false, IsServer ? from : _server, token, position, rotation, sceneSeq);
            if (entity.State != null)
            {
                foreach (var (name, localPosition, localRotation) in transforms)
                {
                    entity.State.TransformFor(name).Apply(localPosition, localRotation);
                }
            }
            Attach(entity, snapshot);
            Relay(from, frame);
        }

        internal static BoltEntity FindEntity(ulong id)
        {
            return _entities.TryGetValue(id, out var entity) ? entity : null;
        }

        internal static void SendState(BoltEntity entity, string name, object value)
        {
            if (!IsRunning || !entity.Live)
            {
                return;
            }
            // Each state change goes out at once as its own frame, unlike Bolt, which packs
            // changed properties into packets at its network send rate.
            var writer = new FrameWriter(Msg.EntityState);
            writer.W.Write(entity.Id);
            writer.W.Write(name);
            writer.Value(value);
            Broadcast(writer.ToArray());
        }

        private static void SendTransforms(BoltEntity entity)
        {
            if (entity.State == null)
            {
                return;
            }
            foreach (var transform in entity.State.Transforms.Values)
            {
                if (transform.Target == null)
                {
                    continue;
                }
                var position = transform.Target.localPosition;
                var rotation = transform.Target.localRotation;
                if (transform.LastPosition == position && transform.LastRotation == rotation)
                {
                    continue;
                }
                transform.LastPosition = position;
                transform.LastRotation = rotation;
                var writer = new FrameWriter(Msg.EntityTransform);
                writer.W.Write(entity.Id);
                writer.W.Write(transform.Name);
                writer.Vector(position);
                writer.Rotation(rotation);
                Broadcast(writer.ToArray());
            }
        }

        public static void Destroy(GameObject gameObject)
        {
            var entity = gameObject == null ? null : gameObject.GetComponent<BoltEntity>();
            if (entity == null)
            {
                if (gameObject != null)
                {
                    UnityEngine.Object.Destroy(gameObject);
                }
                return;
            }
            Destroy(entity);
        }

        public static void Destroy(BoltEntity entity)
        {
            if (entity == null)
            {
                return;
            }
            if (!entity.Live)
            {
                UnityEngine.Object.Destroy(entity.gameObject);
                return;
            }
            if (!entity.Owner && !IsServer)
            {
                Debug.LogError("Only the owner or the server can destroy an entity");
                return;
            }
            DestroyEverywhere(entity, null);
        }

        /// <summary>
        /// Detaches and destroys the local copy and tells the other peers (the server passes it on).
        /// </summary>
        private static void DestroyEverywhere(BoltEntity entity, BoltConnection from)
        {
            var writer = new FrameWriter(Msg.EntityDestroy);
            writer.W.Write(entity.Id);
            var frame = writer.ToArray();
            if (from == null)
            {
                Broadcast(frame);
            }
            else
            {
                Relay(from, frame);
            }
            Detach(entity);
            if (entity != null)
            {
                UnityEngine.Object.Destroy(entity.gameObject);
            }
        }

        // ---------------------------------------------------------------- events

        internal static void SendEvent(Event evnt)
        {
            if (!IsRunning)
            {
                Debug.LogError("Bolt is not running; event not sent: " + evnt.GetType().Name);
                return;
            }
            bool local = evnt.Targets == GlobalTargets.Everyone || IsServer;
            if (local)
            {
                _localEvents.Enqueue(evnt);
            }
            if (evnt.Targets == GlobalTargets.Everyone || !IsServer)
            {
                Broadcast(EventFrame(evnt));
            }
        }

        private static byte[] EventFrame(Event evnt)
        {
            var writer = new FrameWriter(Msg.Event);
            writer.W.Write(evnt.GetType().FullName);
            writer.W.Write((byte)evnt.Targets);
            writer.Values(evnt.Values);
            return writer.ToArray();
        }

        private static readonly Dictionary<string, Type> _eventTypes = new Dictionary<string, Type>();

        private static void ReceiveEvent(BoltConnection from, byte[] frame, FrameReader reader)
        {
            string typeName = reader.R.ReadString();
            var targets = (GlobalTargets)reader.R.ReadByte();
            var values = reader.Values();
            if (!_eventTypes.TryGetValue(typeName, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(typeName)).FirstOrDefault(x => x != null);
                _eventTypes[typeName] = type;
            }
            if (type == null)
            {
                Debug.LogError("Unknown Bolt event " + typeName);
                return;
            }
            var evnt = (Event)Activator.CreateInstance(type);
            evnt.Targets = targets;
            evnt.Values = values;
            EventDispatcher.Raise(evnt, Listeners());
            if (targets == GlobalTargets.Everyone)
            {
                Relay(from, frame);
            }
        }
    }
}
