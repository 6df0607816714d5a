// The game's generated Bolt state: one interface per entity state and its class over the replicated property storage.
using UnityEngine;

namespace Photon.Bolt
{
    /// <summary>
    /// Replicated fields for a player entity during a match: identity, avatar choices, role flags
    /// such as seeker or goose, and score. PlayerTransform has only a getter because it is bound to
    /// a scene Transform through IState.SetTransforms rather than assigned.
    /// </summary>
    public interface IPlayerEntityState : IState
    {
        string PlayerName { get; set; }
        int PlayerID { get; set; }
        bool PlayerReady { get; set; }
        bool PremiumMember { get; set; }
        int PlayerIconIndex { get; set; }
        int PlayerAvatarShirtIndex { get; set; }
        int PlayerAvatarHairIndex { get; set; }
        bool HasZombieHead { get; set; }
        bool JoinedMidGame { get; set; }
        bool NotKilledBySeeker { get; set; }
        bool PlayerIsDead { get; set; }
        bool PlayerIsSeeker { get; set; }
        bool PlayerIsGoose { get; set; }
        /// <summary>
        /// PlayerScore and PlayerPrevScore are two separate slots. Nothing in these classes copies
        /// one into the other, so keeping the previous value is left to the code that writes the
        /// score.
        /// </summary>
        int PlayerScore { get; set; }
        int PlayerPrevScore { get; set; }
        /// <summary>
        /// Winner is an int, not a bool, so it can hold more than two outcomes. What each value
        /// means is set by the code that writes it.
        /// </summary>
        int Winner { get; set; }
        /// <summary>
        /// The three match bonuses are independent floats with no range enforced here.
        /// </summary>
        float MatchBonus1 { get; set; }
        float MatchBonus2 { get; set; }
        float MatchBonus3 { get; set; }
        NetworkTransform PlayerTransform { get; }
    }

    /// <summary>
    /// Every property forwards to NetworkState's Get and Set with its own name as the key string,
    /// so the string and the property name must stay identical. A mismatched string reads and
    /// writes a different slot, and the interface property would no longer see its value.
    /// </summary>
    public class PlayerEntityState : NetworkState, IPlayerEntityState
    {
        public string PlayerName { get { return Get<string>("PlayerName"); } set { Set("PlayerName", value); } }
        public int PlayerID { get { return Get<int>("PlayerID"); } set { Set("PlayerID", value); } }
        public bool PlayerReady { get { return Get<bool>("PlayerReady"); } set { Set("PlayerReady", value); } }
        public bool PremiumMember { get { return Get<bool>("PremiumMember"); } set { Set("PremiumMember", value); } }
        public int PlayerIconIndex { get { return Get<int>("PlayerIconIndex"); } set { Set("PlayerIconIndex", value); } }
        public int PlayerAvatarShirtIndex { get { return Get<int>("PlayerAvatarShirtIndex"); } set { Set("PlayerAvatarShirtIndex", value); } }
        public int PlayerAvatarHairIndex { get { return Get<int>("PlayerAvatarHairIndex"); } set { Set("PlayerAvatarHairIndex", value); } }
        public bool HasZombieHead { get { return Get<bool>("HasZombieHead"); } set { Set("HasZombieHead", value); } }
        public bool JoinedMidGame { get { return Get<bool>("JoinedMidGame"); } set { Set("JoinedMidGame", value); } }
        public bool NotKilledBySeeker { get { return Get<bool>("NotKilledBySeeker"); } set { Set("NotKilledBySeeker", value); } }
        public bool PlayerIsDead { get { return Get<bool>("PlayerIsDead"); } set { Set("PlayerIsDead", value); } }
        public bool PlayerIsSeeker { get { return Get<bool>("PlayerIsSeeker"); } set { Set("PlayerIsSeeker", value); } }
        public bool PlayerIsGoose { get { return Get<bool>("PlayerIsGoose"); } set { Set("PlayerIsGoose", value); } }
        public int PlayerScore { get { return Get<int>("PlayerScore"); } set { Set("PlayerScore", value); } }
        public int PlayerPrevScore { get { return Get<int>("PlayerPrevScore"); } set { Set("PlayerPrevScore", value); } }
        public int Winner { get { return Get<int>("Winner"); } set { Set("Winner", value); } }
        public float MatchBonus1 { get { return Get<float>("MatchBonus1"); } set { Set("MatchBonus1", value); } }
        public float MatchBonus2 { get { return Get<float>("MatchBonus2"); } set { Set("MatchBonus2", value); } }
        public float MatchBonus3 { get { return Get<float>("MatchBonus3"); } set { Set("MatchBonus3", value); } }
        /// <summary>
        /// The transform is fetched by name like the other properties, under the key
        /// PlayerTransform. This differs from the key Transform used by the lobby, hider and seeker
        /// states.
        /// </summary>
        public NetworkTransform PlayerTransform { get { return GetTransform("PlayerTransform"); } }
    }

    /// <summary>
    /// Lobby-phase state of a player: readiness, host and crown flags, cosmetic indices, and the
    /// data-prefixed counters such as XP and games won.
    /// </summary>
    public interface IPlayerLobbyState : IState
    {
        string PlayerName { get; set; }
        bool IsReady { get; set; }
        bool HasCrown { get; set; }
        /// <summary>
        /// isHost and showXPInLobby start with a lowercase letter. The Get and Set key strings in
        /// PlayerLobbyState match that spelling exactly, so renaming only one side breaks the link.
        /// </summary>
        bool isHost { get; set; }
        bool showXPInLobby { get; set; }
        int PlayerIconIndex { get; set; }
        int PlayerNameCardIndex { get; set; }
        int AvatarShirtIndex { get; set; }
        int AvatarHatIndex { get; set; }
        /// <summary>
        /// The data-prefixed counters are plain ints. Nothing here stops them from going negative
        /// or wrapping past int.MaxValue.
        /// </summary>
        int dataShotsFired { get; set; }
        int dataGamesPlayed { get; set; }
        int dataTimesDied { get; set; }
        int dataXP { get; set; }
        int dataGamesWon { get; set; }
        int dataBreb { get; set; }
        int dataAssassins { get; set; }
        NetworkTransform Transform { get; }
    }

    /// <summary>
    /// Implements IPlayerLobbyState the same way PlayerEntityState does, with one named slot per
    /// property. PlayerName and PlayerIconIndex use the same key strings as PlayerEntityState, but
    /// they belong to a different state class.
    /// </summary>
    public class PlayerLobbyState : NetworkState, IPlayerLobbyState
    {
        public string PlayerName { get { return Get<string>("PlayerName"); } set { Set("PlayerName", value); } }
        public bool IsReady { get { return Get<bool>("IsReady"); } set { Set("IsReady", value); } }
        public bool HasCrown { get { return Get<bool>("HasCrown"); } set { Set("HasCrown", value); } }
        public bool isHost { get { return Get<bool>("isHost"); } set { Set("isHost", value); } }
        public bool showXPInLobby { get { return Get<bool>("showXPInLobby"); } set { Set("showXPInLobby", value); } }
        public int PlayerIconIndex { get { return Get<int>("PlayerIconIndex"); } set { Set("PlayerIconIndex", value); } }
        public int PlayerNameCardIndex { get { return Get<int>("PlayerNameCardIndex"); } set { Set("PlayerNameCardIndex", value); } }
        public int AvatarShirtIndex { get { return Get<int>("AvatarShirtIndex"); } set { Set("AvatarShirtIndex", value); } }
        public int AvatarHatIndex { get { return Get<int>("AvatarHatIndex"); } set { Set("AvatarHatIndex", value); } }
        public int dataShotsFired { get { return Get<int>("dataShotsFired"); } set { Set("dataShotsFired", value); } }
        public int dataGamesPlayed { get { return Get<int>("dataGamesPlayed"); } set { Set("dataGamesPlayed", value); } }
        public int dataTimesDied { get { return Get<int>("dataTimesDied"); } set { Set("dataTimesDied", value); } }
        public int dataXP { get { return Get<int>("dataXP"); } set { Set("dataXP", value); } }
        public int dataGamesWon { get { return Get<int>("dataGamesWon"); } set { Set("dataGamesWon", value); } }
        public int dataBreb { get { return Get<int>("dataBreb"); } set { Set("dataBreb", value); } }
        public int dataAssassins { get { return Get<int>("dataAssassins"); } set { Set("dataAssassins", value); } }
        public NetworkTransform Transform { get { return GetTransform("Transform"); } }
    }

    /// <summary>
    /// Match state of a hider: name, a status effect carried as free text, and goose and sheriff
    /// role flags.
    /// </summary>
    public interface IHiderState : IState
    {
        string PlayerName { get; set; }
        /// <summary>
        /// StatusEffect is a string rather than an enum, so any text is accepted. Code that reads
        /// it must compare exact strings.
        /// </summary>
        string StatusEffect { get; set; }
        bool IsGoose { get; set; }
        bool IsSheriff { get; set; }
        NetworkTransform Transform { get; }
    }

    /// <summary>
    /// Uses the same forwarding pattern as the other state classes, with each key equal to its
    /// property name.
    /// </summary>
    public class HiderState : NetworkState, IHiderState
    {
        public string PlayerName { get { return Get<string>("PlayerName"); } set { Set("PlayerName", value); } }
        public string StatusEffect { get { return Get<string>("StatusEffect"); } set { Set("StatusEffect", value); } }
        public bool IsGoose { get { return Get<bool>("IsGoose"); } set { Set("IsGoose", value); } }
        public bool IsSheriff { get { return Get<bool>("IsSheriff"); } set { Set("IsSheriff", value); } }
        public NetworkTransform Transform { get { return GetTransform("Transform"); } }
    }

    /// <summary>
    /// Seeker state carries two transforms, one for the body and one for aiming, so the aim can be
    /// replicated separately from the body.
    /// </summary>
    public interface ISeekerState : IState
    {
        string PlayerName { get; set; }
        bool IsScoped { get; set; }
        NetworkTransform Transform { get; }
        NetworkTransform AimTransform { get; }
    }

    /// <summary>
    /// IsScoped is replicated like any other named property. Both transforms are looked up by their
    /// own names, Transform and AimTransform, on each access.
    /// </summary>
    public class SeekerState : NetworkState, ISeekerState
    {
        public string PlayerName { get { return Get<string>("PlayerName"); } set { Set("PlayerName", value); } }
        public bool IsScoped { get { return Get<bool>("IsScoped"); } set { Set("IsScoped", value); } }
        public NetworkTransform Transform { get { return GetTransform("Transform"); } }
        public NetworkTransform AimTransform { get { return GetTransform("AimTransform"); } }
    }

    /// <summary>
    /// Unlike the player states, NPC state declares no NetworkTransform. Its position data travels
    /// only as the two Vector3 properties.
    /// </summary>
    public interface INpcState : IState
    {
        /// <summary>
        /// RandomWalk is an int, so it can carry more than an on/off choice. What each value means
        /// is decided by the code that sets it.
        /// </summary>
        int RandomWalk { get; set; }
        Vector3 TargetDestination { get; set; }
        Vector3 WarpLocation { get; set; }
    }

    public class NpcState : NetworkState, INpcState
    {
        public int RandomWalk { get { return Get<int>("RandomWalk"); } set { Set("RandomWalk", value); } }
        public Vector3 TargetDestination { get { return Get<Vector3>("TargetDestination"); } set { Set("TargetDestination", value); } }
        public Vector3 WarpLocation { get { return Get<Vector3>("WarpLocation"); } set { Set("WarpLocation", value); } }
    }

    /// <summary>
    /// GameSettings and PickupItem declare no properties of their own. They still implement IState,
    /// so they get the animator and callback members.
    /// </summary>
    public interface IGameSettings : IState
    {
    }

    public class GameSettings : NetworkState, IGameSettings
    {
    }

    /// <summary>
    /// Like IGameSettings, this is a distinct state type that adds no data.
    /// </summary>
    public interface IPickupItem : IState
    {
    }

    public class PickupItem : NetworkState, IPickupItem
    {
    }
}
