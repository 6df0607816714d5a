// The game's generated Bolt prefab ids and token registration.
namespace Photon.Bolt
{
    /// <summary>
    /// The ids run 1 through 11 with no gaps or repeats, so each name maps to exactly one PrefabId.
    /// </summary>
    public static class BoltPrefabs
    {
        public static readonly PrefabId P_Entity_Player = new PrefabId(1);
        public static readonly PrefabId P_Entity_Player_Hider = new PrefabId(2);
        public static readonly PrefabId P_Entity_Player_Seeker = new PrefabId(3);
        public static readonly PrefabId P_Entity_NPC = new PrefabId(4);
        public static readonly PrefabId P_Entity_NPC_Assassins = new PrefabId(5);
        public static readonly PrefabId P_Entity_Noble = new PrefabId(6);
        public static readonly PrefabId P_Entity_King = new PrefabId(7);
        public static readonly PrefabId P_Entity_Celebrity = new PrefabId(8);
        public static readonly PrefabId P_Entity_Item = new PrefabId(9);
        public static readonly PrefabId P_Entity_LobbyDummy = new PrefabId(10);
        /// <summary>
        /// UI_LobbyEntity breaks the P_Entity_ naming but takes the next number in the same
        /// sequence.
        /// </summary>
        public static readonly PrefabId UI_LobbyEntity = new PrefabId(11);
    }

    /// <summary>
    /// Registers the game's token classes each time Bolt starts.
    /// </summary>
    [BoltGlobalBehaviour]
    public class BoltTokenRegistration : GlobalEventListener
    {
        /// <summary>
        /// Registering here, at the start of startup, means these token classes are known before
        /// any connection or entity uses them. A token class left out of this list is never
        /// registered by this code.
        /// </summary>
        public override void BoltStartBegin()
        {
            BoltNetwork.RegisterTokenClass<DisconnectProtocolToken>();
            BoltNetwork.RegisterTokenClass<EndMatchToken>();
            BoltNetwork.RegisterTokenClass<MatchStartedToken>();
            BoltNetwork.RegisterTokenClass<NPCAttachToken>();
            BoltNetwork.RegisterTokenClass<PlayerAttachToken>();
            BoltNetwork.RegisterTokenClass<PlayerSpawnToken>();
            BoltNetwork.RegisterTokenClass<TokenItemSpawn>();
            BoltNetwork.RegisterTokenClass<TokenPlayerAttach>();
        }
    }
}
