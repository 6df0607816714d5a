using Photon.Bolt;
using UnityEngine;
using UdpKit;
using JustActNatural.Networking;

[BoltGlobalBehaviour]
public class GlobalCallbacks : GlobalEventListener
{
    /*--------------------------------------------------------------*/
    public override void BoltStartDone() //Bolt started properly already
    {
        if (BoltNetwork.IsServer)
        {
            var data = new ConnectionMeta();
            // The host always takes player index 1 and spawns straight away, since it never gets a
            // Connected callback for itself.
            data.playerIndex = 1;

            ConnectionManager.Instance.connections.Add(data);
            ConnectionManager.Instance.localConnectionMeta = data;

            SpawnPlayerEntity(false);
        }
    }

    /*--------------------------------------------------------------*/
    public override void ConnectRequest(UdpEndPoint endpoint, IProtocolToken token) //Accept or decline connection request
    {

        // Every accepted client gets a token saying whether the match has started, so it can
        // choose between spawning as a player or as a spectator.
        var _token = new MatchStartedToken();
        _token.hasStarted = ConnectionManager.Instance.matchStarted;

        // Joins are refused once the players count reaches maxConnections.
        if (ConnectionManager.Instance.players.Count < ConnectionManager.Instance.maxConnections)
        {
            BoltNetwork.Accept(endpoint, _token);
        }
        else
        {
            BoltNetwork.Refuse(endpoint);
        }
    }

    /*--------------------------------------------------------------*/
    public override void Connected(BoltConnection connection) //Connected to host
    {
        ConnectionMeta meta = new ConnectionMeta();

        //Mostly used to sync for client trackers on server
        meta.playerIndex = (int)connection.ConnectionId;
        meta.connection = connection;

        if (!BoltNetwork.IsServer)
        {//Used mostly for clients

            if(connection.AcceptToken != null)
            {
                var _token = connection.AcceptToken as MatchStartedToken;
                ConnectionManager.Instance.matchStarted = _token.hasStarted;
            }

            //Assign local data
            ConnectionManager.Instance.localConnectionMeta = meta;

            //Check if entity has already been spawned
            if (ConnectionManager.Instance.localEntityController != null)
                return;


            //Create player controller definition
            SpawnPlayerEntity(ConnectionManager.Instance.matchStarted);
            return;
        }

        //Add data to connections list for respecting players on disconnect
        ConnectionManager.Instance.connections.Add(meta);
    }

    public override void Disconnected(BoltConnection connection)
    {
        // Cleanup runs only while Bolt is still connected; Remove does nothing if no entry
        // matches.
        if (BoltNetwork.IsConnected)
        {
            //Get meta and remove
            var meta = ConnectionManager.Instance.connections.Find(x => x.playerIndex == connection.ConnectionId);
            ConnectionManager.Instance.connections.Remove(meta);
            ConnectionManager.Instance.players.Remove(((int)connection.ConnectionId));
        }

    }
    /// <summary>
    /// Asks the network to create this machine's player entity. The ID comes from the index of the
    /// local meta in the connections list, so that meta must be set before this call.
    /// </summary>
    private void SpawnPlayerEntity(bool joinedMidGame)
    {
        //Request player to spawn for a specific connection
        var token = new PlayerAttachToken();
        token.id = ConnectionManager.Instance.GetConnectionIndex(ConnectionManager.Instance.localConnectionMeta);
        token.name = Singleton<DataManager>.Instance.steamName;
        token.joinedMidGame = joinedMidGame;
        BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Player, token);

    }
}
