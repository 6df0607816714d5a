using System.Collections.Generic;
using UnityEngine;
using Photon.Bolt;
///<summary>
///Tracks connections and connected players.
///</summary>
namespace JustActNatural.Networking
{
    public class ConnectionManager : Singleton<ConnectionManager>
    {
        public ConnectionMeta localConnectionMeta; //Bolt Connection of this instance
        public PlayerEntityController localEntityController; //Player Entity Controller of this instance
        /// <summary>
        /// Keyed by the id from each player's attach token; entries are added in
        /// PlayerEntityController.Attached and removed in Detached.
        /// </summary>
        public Dictionary<int, PlayerEntityController> players = new Dictionary<int, PlayerEntityController>();
        public List<ConnectionMeta> connections = new List<ConnectionMeta>();
        public bool matchStarted;
        public int maxConnections;

        private void Awake() {
            // Set in Awake, so any value assigned in the inspector is replaced.
            maxConnections = 8; //Max network connections
        }

        //Returns connection ID from the connection passed in
        //Mostly for events where we're using connection IDs as reference
        public int GetConnectionIndex(ConnectionMeta connectionMeta) {
            // A meta with no Bolt connection maps to index 1, so it shares that value with any
            // real connection whose id is 1.
            if (connectionMeta.connection == null) return 1;
            return (int)connectionMeta.connection.ConnectionId;
        }

        //Use to reset connections and clear lists when returning to title
        public void ResetConnections() {
            // Clears local references and match state as well as both collections, so a later
            // session starts with no stale players.
            localConnectionMeta = null;
            localEntityController = null;
            matchStarted = false;
            connections.Clear();
            players.Clear();
        }
    }

    ///<summary>
    ///Connection data container accessed throughout classes for connectivity
    ///</summary
    [System.Serializable]
    public class ConnectionMeta
    {
        public BoltConnection connection;
        public int playerIndex;
    }
}
