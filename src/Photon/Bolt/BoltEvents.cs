// The game's generated Bolt events: one class per event, its properties, and the listener interfaces.
using UnityEngine;

namespace Photon.Bolt
{
    /// <summary>
    /// Each interface has one OnEvent overload for one event type. An event's Dispatch casts the
    /// listener to its own interface, so a listener receives an event only if it implements the
    /// matching interface.
    /// </summary>
    public interface IAssassinEventListener { void OnEvent(AssassinEvent evnt); }
    public interface IChatboxEventListener { void OnEvent(ChatboxEvent evnt); }
    public interface IClothesSwapEventListener { void OnEvent(ClothesSwapEvent evnt); }
    public interface IDialogContinueEventListener { void OnEvent(DialogContinueEvent evnt); }
    public interface IFreeJailEventListener { void OnEvent(FreeJailEvent evnt); }
    public interface IGameEndEventListener { void OnEvent(GameEndEvent evnt); }
    public interface IGoToNextRoundEventListener { void OnEvent(GoToNextRoundEvent evnt); }
    /// <summary>
    /// Named after HeadHuntersHatNotification, whose class name has no Event suffix, so this
    /// interface ends in NotificationListener and not EventListener.
    /// </summary>
    public interface IHeadHuntersHatNotificationListener { void OnEvent(HeadHuntersHatNotification evnt); }
    public interface IHeadHuntersWarpEventListener { void OnEvent(HeadHuntersWarpEvent evnt); }
    public interface IMatchBonusSetEventListener { void OnEvent(MatchBonusSetEvent evnt); }
    public interface IMatchOptionsEventListener { void OnEvent(MatchOptionsEvent evnt); }
    public interface INotificationEventListener { void OnEvent(NotificationEvent evnt); }
    public interface IPickNextGameEndEventListener { void OnEvent(PickNextGameEndEvent evnt); }
    public interface IPickNextGameStartEventListener { void OnEvent(PickNextGameStartEvent evnt); }
    public interface IPickupItemEventListener { void OnEvent(PickupItemEvent evnt); }
    public interface IPlayerDeathEventListener { void OnEvent(PlayerDeathEvent evnt); }
    public interface IPlayerHeadHuntersDeathEventListener { void OnEvent(PlayerHeadHuntersDeathEvent evnt); }
    public interface IPlayerItemActionEventListener { void OnEvent(PlayerItemActionEvent evnt); }
    public interface IPlayerLoadedEventListener { void OnEvent(PlayerLoadedEvent evnt); }
    public interface IPlayerRaceFinishEventListener { void OnEvent(PlayerRaceFinishEvent evnt); }
    public interface IRoundEndEventListener { void OnEvent(RoundEndEvent evnt); }
    public interface IRoundStartEventListener { void OnEvent(RoundStartEvent evnt); }
    public interface IScavengersPickFruitEventListener { void OnEvent(ScavengersPickFruitEvent evnt); }
    public interface ISheriffChangeStateEventListener { void OnEvent(SheriffChangeStateEvent evnt); }
    public interface IShootEventListener { void OnEvent(ShootEvent evnt); }
    public interface ISpaceshipLaserEventListener { void OnEvent(SpaceshipLaserEvent evnt); }
    public interface IStabNobleEventListener { void OnEvent(StabNobleEvent evnt); }
    public interface ITimerUpdateEventListener { void OnEvent(TimerUpdateEvent evnt); }

    /// <summary>
    /// Carries the killer and target entities. Every event class here follows one pattern: a static
    /// Create, properties stored through the base class's Get and Set under a string key equal to
    /// the property name, and a Dispatch override.
    /// </summary>
    public class AssassinEvent : Event
    {
        /// <summary>
        /// Create passes targets to the base Create&lt;T&gt;, with Everyone as the default; callers
        /// then set the properties on the returned instance.
        /// </summary>
        public static AssassinEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<AssassinEvent>(targets); }
        /// <summary>
        /// The getter and setter use the same key literal. If the two strings ever differ, a value
        /// written under one key is not read back through the other.
        /// </summary>
        public BoltEntity Killer { get { return Get<BoltEntity>("Killer"); } set { Set("Killer", value); } }
        public BoltEntity Target { get { return Get<BoltEntity>("Target"); } set { Set("Target", value); } }
        /// <summary>
        /// If the listener does not implement IAssassinEventListener, as yields null and ?. skips
        /// the call. The event is then dropped for that listener without an error.
        /// </summary>
        protected override void Dispatch(object listener) { (listener as IAssassinEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Sender and message are both plain strings; nothing in this class checks or trims either one.
    /// </summary>
    public class ChatboxEvent : Event
    {
        public static ChatboxEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<ChatboxEvent>(targets); }
        public string ChatSender { get { return Get<string>("ChatSender"); } set { Set("ChatSender", value); } }
        public string ChatMessage { get { return Get<string>("ChatMessage"); } set { Set("ChatMessage", value); } }
        protected override void Dispatch(object listener) { (listener as IChatboxEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Names the player whose clothes change and gives the new hair and shirt as ints. This class
    /// holds no limits, so any range check is up to whoever reads them.
    /// </summary>
    public class ClothesSwapEvent : Event
    {
        public static ClothesSwapEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<ClothesSwapEvent>(targets); }
        public BoltEntity TargetPlayer { get { return Get<BoltEntity>("TargetPlayer"); } set { Set("TargetPlayer", value); } }
        public int NewHair { get { return Get<int>("NewHair"); } set { Set("NewHair", value); } }
        public int NewShirt { get { return Get<int>("NewShirt"); } set { Set("NewShirt", value); } }
        protected override void Dispatch(object listener) { (listener as IClothesSwapEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Has no properties, so its arrival alone is the signal. The same holds for FreeJailEvent,
    /// GameEndEvent, GoToNextRoundEvent, HeadHuntersWarpEvent, PlayerLoadedEvent and
    /// SpaceshipLaserEvent.
    /// </summary>
    public class DialogContinueEvent : Event
    {
        public static DialogContinueEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<DialogContinueEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as IDialogContinueEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// No property names any player, so which jailed players go free is not part of the event.
    /// </summary>
    public class FreeJailEvent : Event
    {
        public static FreeJailEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<FreeJailEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as IFreeJailEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries no scores or winner; a receiver has to take those from its own data.
    /// </summary>
    public class GameEndEvent : Event
    {
        public static GameEndEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<GameEndEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as IGameEndEventListener)?.OnEvent(this); }
    }

    public class GoToNextRoundEvent : Event
    {
        public static GoToNextRoundEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<GoToNextRoundEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as IGoToNextRoundEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries an icon number and a name. Its icon key is PlayerIcon, while NotificationEvent uses
    /// PlayerIconID, so the two events' keys are not interchangeable.
    /// </summary>
    public class HeadHuntersHatNotification : Event
    {
        public static HeadHuntersHatNotification Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<HeadHuntersHatNotification>(targets); }
        public int PlayerIcon { get { return Get<int>("PlayerIcon"); } set { Set("PlayerIcon", value); } }
        public string PlayerName { get { return Get<string>("PlayerName"); } set { Set("PlayerName", value); } }
        protected override void Dispatch(object listener) { (listener as IHeadHuntersHatNotificationListener)?.OnEvent(this); }
    }

    /// <summary>
    /// No destination is included; the warp is signalled but not described.
    /// </summary>
    public class HeadHuntersWarpEvent : Event
    {
        public static HeadHuntersWarpEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<HeadHuntersWarpEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as IHeadHuntersWarpEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Three bonus strings in fixed slots, read by position. A fourth bonus would need its own
    /// property and key.
    /// </summary>
    public class MatchBonusSetEvent : Event
    {
        public static MatchBonusSetEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<MatchBonusSetEvent>(targets); }
        public string Bonus1 { get { return Get<string>("Bonus1"); } set { Set("Bonus1", value); } }
        public string Bonus2 { get { return Get<string>("Bonus2"); } set { Set("Bonus2", value); } }
        public string Bonus3 { get { return Get<string>("Bonus3"); } set { Set("Bonus3", value); } }
        protected override void Dispatch(object listener) { (listener as IMatchBonusSetEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries every match option in one event: twelve ints and three bools. A receiver gets the
    /// full set at once, not one option per event.
    /// </summary>
    public class MatchOptionsEvent : Event
    {
        public static MatchOptionsEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<MatchOptionsEvent>(targets); }
        /// <summary>
        /// SeekerAmmo is the only int that is not named as points; the eleven after it are point
        /// values named for the action that earns them.
        /// </summary>
        public int SeekerAmmo { get { return Get<int>("SeekerAmmo"); } set { Set("SeekerAmmo", value); } }
        public int PointsGrabDiamond { get { return Get<int>("PointsGrabDiamond"); } set { Set("PointsGrabDiamond", value); } }
        public int PointsShootPlayer { get { return Get<int>("PointsShootPlayer"); } set { Set("PointsShootPlayer", value); } }
        public int PointsShootNPC { get { return Get<int>("PointsShootNPC"); } set { Set("PointsShootNPC", value); } }
        public int PointsAssassinsKill { get { return Get<int>("PointsAssassinsKill"); } set { Set("PointsAssassinsKill", value); } }
        public int PointsDeathRaceWin { get { return Get<int>("PointsDeathRaceWin"); } set { Set("PointsDeathRaceWin", value); } }
        public int PointsKillKingWin { get { return Get<int>("PointsKillKingWin"); } set { Set("PointsKillKingWin", value); } }
        public int PointsScavCollect { get { return Get<int>("PointsScavCollect"); } set { Set("PointsScavCollect", value); } }
        public int PointsScavWin { get { return Get<int>("PointsScavWin"); } set { Set("PointsScavWin", value); } }
        public int PointsSurvivorBonus { get { return Get<int>("PointsSurvivorBonus"); } set { Set("PointsSurvivorBonus", value); } }
        public int PointsGooseKill { get { return Get<int>("PointsGooseKill"); } set { Set("PointsGooseKill", value); } }
        public int PointsBreadSurvivorBonus { get { return Get<int>("PointsBreadSurvivorBonus"); } set { Set("PointsBreadSurvivorBonus", value); } }
        /// <summary>
        /// The three bools follow the ints. Adding an option means adding a property with its own
        /// key here, and the listeners only see it if they read that property.
        /// </summary>
        public bool EndGameBonusesOn { get { return Get<bool>("EndGameBonusesOn"); } set { Set("EndGameBonusesOn", value); } }
        public bool AssassinsPermadeath { get { return Get<bool>("AssassinsPermadeath"); } set { Set("AssassinsPermadeath", value); } }
        public bool HeadHuntersSeeker { get { return Get<bool>("HeadHuntersSeeker"); } set { Set("HeadHuntersSeeker", value); } }
        protected override void Dispatch(object listener) { (listener as IMatchOptionsEventListener)?.OnEvent(this); }
    }

    public class NotificationEvent : Event
    {
        public static NotificationEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<NotificationEvent>(targets); }
        public int PlayerIconID { get { return Get<int>("PlayerIconID"); } set { Set("PlayerIconID", value); } }
        public string PlayerName { get { return Get<string>("PlayerName"); } set { Set("PlayerName", value); } }
        protected override void Dispatch(object listener) { (listener as INotificationEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Ends the pick with the chosen mode as a string tag, not as a GameModeType value.
    /// </summary>
    public class PickNextGameEndEvent : Event
    {
        public static PickNextGameEndEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PickNextGameEndEvent>(targets); }
        public string SelectedGamemodeTag { get { return Get<string>("SelectedGamemodeTag"); } set { Set("SelectedGamemodeTag", value); } }
        protected override void Dispatch(object listener) { (listener as IPickNextGameEndEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Starts a pick by naming the entity of the player who picks.
    /// </summary>
    public class PickNextGameStartEvent : Event
    {
        public static PickNextGameStartEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PickNextGameStartEvent>(targets); }
        public BoltEntity PlayerWhoPicks { get { return Get<BoltEntity>("PlayerWhoPicks"); } set { Set("PlayerWhoPicks", value); } }
        protected override void Dispatch(object listener) { (listener as IPickNextGameStartEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Links the picked-up item's entity, its int ID and the player's entity; PlayerItemActionEvent
    /// names items by string instead.
    /// </summary>
    public class PickupItemEvent : Event
    {
        public static PickupItemEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PickupItemEvent>(targets); }
        public BoltEntity ItemEntity { get { return Get<BoltEntity>("ItemEntity"); } set { Set("ItemEntity", value); } }
        public int ItemID { get { return Get<int>("ItemID"); } set { Set("ItemID", value); } }
        public BoltEntity Player { get { return Get<BoltEntity>("Player"); } set { Set("Player", value); } }
        protected override void Dispatch(object listener) { (listener as IPickupItemEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// One event type covers every player death; the NotKilledBySeeker flag is what a listener
    /// reads to tell the cases apart.
    /// </summary>
    public class PlayerDeathEvent : Event
    {
        public static PlayerDeathEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PlayerDeathEvent>(targets); }
        public BoltEntity PlayerEntity { get { return Get<BoltEntity>("PlayerEntity"); } set { Set("PlayerEntity", value); } }
        public bool NotKilledBySeeker { get { return Get<bool>("NotKilledBySeeker"); } set { Set("NotKilledBySeeker", value); } }
        protected override void Dispatch(object listener) { (listener as IPlayerDeathEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// A separate death event carrying only the entity. It is dispatched to
    /// IPlayerHeadHuntersDeathEventListener, never to PlayerDeathEvent's listeners.
    /// </summary>
    public class PlayerHeadHuntersDeathEvent : Event
    {
        public static PlayerHeadHuntersDeathEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PlayerHeadHuntersDeathEvent>(targets); }
        public BoltEntity PlayerEntity { get { return Get<BoltEntity>("PlayerEntity"); } set { Set("PlayerEntity", value); } }
        protected override void Dispatch(object listener) { (listener as IPlayerHeadHuntersDeathEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Item is a string, and both the position and the rotation are Vector3 values, so the rotation
    /// travels as a vector rather than a Quaternion.
    /// </summary>
    public class PlayerItemActionEvent : Event
    {
        public static PlayerItemActionEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PlayerItemActionEvent>(targets); }
        public string Item { get { return Get<string>("Item"); } set { Set("Item", value); } }
        public BoltEntity Player { get { return Get<BoltEntity>("Player"); } set { Set("Player", value); } }
        public Vector3 PositionOfAction { get { return Get<Vector3>("PositionOfAction"); } set { Set("PositionOfAction", value); } }
        public Vector3 RotationOfItem { get { return Get<Vector3>("RotationOfItem"); } set { Set("RotationOfItem", value); } }
        public bool ShowNotification { get { return Get<bool>("ShowNotification"); } set { Set("ShowNotification", value); } }
        protected override void Dispatch(object listener) { (listener as IPlayerItemActionEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Has no property naming the player who loaded; only the fact of loading is sent.
    /// </summary>
    public class PlayerLoadedEvent : Event
    {
        public static PlayerLoadedEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PlayerLoadedEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as IPlayerLoadedEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries only the finishing player's entity; the event has no field for finishing place.
    /// </summary>
    public class PlayerRaceFinishEvent : Event
    {
        public static PlayerRaceFinishEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<PlayerRaceFinishEvent>(targets); }
        public BoltEntity Player { get { return Get<BoltEntity>("Player"); } set { Set("Player", value); } }
        protected override void Dispatch(object listener) { (listener as IPlayerRaceFinishEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// The two end reasons are separate bools, and nothing in this class stops both or neither from
    /// being set.
    /// </summary>
    public class RoundEndEvent : Event
    {
        public static RoundEndEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<RoundEndEvent>(targets); }
        public bool EndedByAllPlayersDead { get { return Get<bool>("EndedByAllPlayersDead"); } set { Set("EndedByAllPlayersDead", value); } }
        public bool EndedByTimeUp { get { return Get<bool>("EndedByTimeUp"); } set { Set("EndedByTimeUp", value); } }
        protected override void Dispatch(object listener) { (listener as IRoundEndEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// RoundLength is an int and IsFinalRound is a flag, both set together on the same event.
    /// </summary>
    public class RoundStartEvent : Event
    {
        public static RoundStartEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<RoundStartEvent>(targets); }
        public int RoundLength { get { return Get<int>("RoundLength"); } set { Set("RoundLength", value); } }
        public bool IsFinalRound { get { return Get<bool>("IsFinalRound"); } set { Set("IsFinalRound", value); } }
        protected override void Dispatch(object listener) { (listener as IRoundStartEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// FruitPicked travels as a string, not as a FRUITTYPE value.
    /// </summary>
    public class ScavengersPickFruitEvent : Event
    {
        public static ScavengersPickFruitEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<ScavengersPickFruitEvent>(targets); }
        public BoltEntity Player { get { return Get<BoltEntity>("Player"); } set { Set("Player", value); } }
        public string FruitPicked { get { return Get<string>("FruitPicked"); } set { Set("FruitPicked", value); } }
        protected override void Dispatch(object listener) { (listener as IScavengersPickFruitEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries only a target entity.
    /// </summary>
    public class SheriffChangeStateEvent : Event
    {
        public static SheriffChangeStateEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<SheriffChangeStateEvent>(targets); }
        public BoltEntity Target { get { return Get<BoltEntity>("Target"); } set { Set("Target", value); } }
        protected override void Dispatch(object listener) { (listener as ISheriffChangeStateEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries the sound effect name as a string, along with the shooter entity, the target entity
    /// and the IsPlayer flag.
    /// </summary>
    public class ShootEvent : Event
    {
        public static ShootEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<ShootEvent>(targets); }
        public string SFX { get { return Get<string>("SFX"); } set { Set("SFX", value); } }
        public bool IsPlayer { get { return Get<bool>("IsPlayer"); } set { Set("IsPlayer", value); } }
        public BoltEntity Target { get { return Get<BoltEntity>("Target"); } set { Set("Target", value); } }
        public BoltEntity Shooter { get { return Get<BoltEntity>("Shooter"); } set { Set("Shooter", value); } }
        protected override void Dispatch(object listener) { (listener as IShootEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// A bare signal with no target or position.
    /// </summary>
    public class SpaceshipLaserEvent : Event
    {
        public static SpaceshipLaserEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<SpaceshipLaserEvent>(targets); }
        protected override void Dispatch(object listener) { (listener as ISpaceshipLaserEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// One event type covers any noble stab, and the IsKing flag marks the king's case.
    /// </summary>
    public class StabNobleEvent : Event
    {
        public static StabNobleEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<StabNobleEvent>(targets); }
        public bool IsKing { get { return Get<bool>("IsKing"); } set { Set("IsKing", value); } }
        public BoltEntity Stabber { get { return Get<BoltEntity>("Stabber"); } set { Set("Stabber", value); } }
        public BoltEntity TargetNoble { get { return Get<BoltEntity>("TargetNoble"); } set { Set("TargetNoble", value); } }
        protected override void Dispatch(object listener) { (listener as IStabNobleEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Carries only the current round time, as an int.
    /// </summary>
    public class TimerUpdateEvent : Event
    {
        public static TimerUpdateEvent Create(GlobalTargets targets = GlobalTargets.Everyone, ReliabilityModes reliability = ReliabilityModes.ReliableOrdered) { return Create<TimerUpdateEvent>(targets); }
        public int CurrentRoundTime { get { return Get<int>("CurrentRoundTime"); } set { Set("CurrentRoundTime", value); } }
        protected override void Dispatch(object listener) { (listener as ITimerUpdateEventListener)?.OnEvent(this); }
    }

    /// <summary>
    /// Implements every listener interface with an empty virtual OnEvent, so one object can receive
    /// all events. A subclass overrides only the events it handles; any event it does not override
    /// is accepted and ignored. A new event type has to be added both to this base list and as a
    /// stub here, or its Dispatch cast fails and this listener never sees it.
    /// </summary>
    public class GlobalEventListener : GlobalEventListenerBase, IAssassinEventListener, IChatboxEventListener, IClothesSwapEventListener, IDialogContinueEventListener, IFreeJailEventListener, IGameEndEventListener, IGoToNextRoundEventListener, IHeadHuntersHatNotificationListener, IHeadHuntersWarpEventListener, IMatchBonusSetEventListener, IMatchOptionsEventListener, INotificationEventListener, IPickNextGameEndEventListener, IPickNextGameStartEventListener, IPickupItemEventListener, IPlayerDeathEventListener, IPlayerHeadHuntersDeathEventListener, IPlayerItemActionEventListener, IPlayerLoadedEventListener, IPlayerRaceFinishEventListener, IRoundEndEventListener, IRoundStartEventListener, IScavengersPickFruitEventListener, ISheriffChangeStateEventListener, IShootEventListener, ISpaceshipLaserEventListener, IStabNobleEventListener, ITimerUpdateEventListener
    {
        /// <summary>
        /// The empty bodies are the defaults, so an override does not need to call base. Dispatch
        /// calls through the event's own interface, so the override for that exact event class
        /// runs.
        /// </summary>
        public virtual void OnEvent(AssassinEvent evnt) { }
        public virtual void OnEvent(ChatboxEvent evnt) { }
        public virtual void OnEvent(ClothesSwapEvent evnt) { }
        public virtual void OnEvent(DialogContinueEvent evnt) { }
        public virtual void OnEvent(FreeJailEvent evnt) { }
        public virtual void OnEvent(GameEndEvent evnt) { }
        public virtual void OnEvent(GoToNextRoundEvent evnt) { }
        public virtual void OnEvent(HeadHuntersHatNotification evnt) { }
        public virtual void OnEvent(HeadHuntersWarpEvent evnt) { }
        public virtual void OnEvent(MatchBonusSetEvent evnt) { }
        public virtual void OnEvent(MatchOptionsEvent evnt) { }
        public virtual void OnEvent(NotificationEvent evnt) { }
        public virtual void OnEvent(PickNextGameEndEvent evnt) { }
        public virtual void OnEvent(PickNextGameStartEvent evnt) { }
        public virtual void OnEvent(PickupItemEvent evnt) { }
        public virtual void OnEvent(PlayerDeathEvent evnt) { }
        public virtual void OnEvent(PlayerHeadHuntersDeathEvent evnt) { }
        public virtual void OnEvent(PlayerItemActionEvent evnt) { }
        public virtual void OnEvent(PlayerLoadedEvent evnt) { }
        public virtual void OnEvent(PlayerRaceFinishEvent evnt) { }
        public virtual void OnEvent(RoundEndEvent evnt) { }
        public virtual void OnEvent(RoundStartEvent evnt) { }
        public virtual void OnEvent(ScavengersPickFruitEvent evnt) { }
        public virtual void OnEvent(SheriffChangeStateEvent evnt) { }
        public virtual void OnEvent(ShootEvent evnt) { }
        public virtual void OnEvent(SpaceshipLaserEvent evnt) { }
        public virtual void OnEvent(StabNobleEvent evnt) { }
        public virtual void OnEvent(TimerUpdateEvent evnt) { }
    }

    /// <summary>
    /// The same set of empty handlers on EntityBehaviour&lt;TState&gt;, for listeners that live on
    /// a Bolt entity; TState must implement IState. It has to list the same interfaces as
    /// GlobalEventListener, or events of a missing type are silently dropped for entity listeners.
    /// </summary>
    public class EntityEventListener<TState> : EntityBehaviour<TState>, IAssassinEventListener, IChatboxEventListener, IClothesSwapEventListener, IDialogContinueEventListener, IFreeJailEventListener, IGameEndEventListener, IGoToNextRoundEventListener, IHeadHuntersHatNotificationListener, IHeadHuntersWarpEventListener, IMatchBonusSetEventListener, IMatchOptionsEventListener, INotificationEventListener, IPickNextGameEndEventListener, IPickNextGameStartEventListener, IPickupItemEventListener, IPlayerDeathEventListener, IPlayerHeadHuntersDeathEventListener, IPlayerItemActionEventListener, IPlayerLoadedEventListener, IPlayerRaceFinishEventListener, IRoundEndEventListener, IRoundStartEventListener, IScavengersPickFruitEventListener, ISheriffChangeStateEventListener, IShootEventListener, ISpaceshipLaserEventListener, IStabNobleEventListener, ITimerUpdateEventListener where TState : IState
    {
        /// <summary>
        /// Defaults that do nothing; a subclass overrides only the events its entity reacts to.
        /// </summary>
        public virtual void OnEvent(AssassinEvent evnt) { }
        public virtual void OnEvent(ChatboxEvent evnt) { }
        public virtual void OnEvent(ClothesSwapEvent evnt) { }
        public virtual void OnEvent(DialogContinueEvent evnt) { }
        public virtual void OnEvent(FreeJailEvent evnt) { }
        public virtual void OnEvent(GameEndEvent evnt) { }
        public virtual void OnEvent(GoToNextRoundEvent evnt) { }
        public virtual void OnEvent(HeadHuntersHatNotification evnt) { }
        public virtual void OnEvent(HeadHuntersWarpEvent evnt) { }
        public virtual void OnEvent(MatchBonusSetEvent evnt) { }
        public virtual void OnEvent(MatchOptionsEvent evnt) { }
        public virtual void OnEvent(NotificationEvent evnt) { }
        public virtual void OnEvent(PickNextGameEndEvent evnt) { }
        public virtual void OnEvent(PickNextGameStartEvent evnt) { }
        public virtual void OnEvent(PickupItemEvent evnt) { }
        public virtual void OnEvent(PlayerDeathEvent evnt) { }
        public virtual void OnEvent(PlayerHeadHuntersDeathEvent evnt) { }
        public virtual void OnEvent(PlayerItemActionEvent evnt) { }
        public virtual void OnEvent(PlayerLoadedEvent evnt) { }
        public virtual void OnEvent(PlayerRaceFinishEvent evnt) { }
        public virtual void OnEvent(RoundEndEvent evnt) { }
        public virtual void OnEvent(RoundStartEvent evnt) { }
        public virtual void OnEvent(ScavengersPickFruitEvent evnt) { }
        public virtual void OnEvent(SheriffChangeStateEvent evnt) { }
        public virtual void OnEvent(ShootEvent evnt) { }
        public virtual void OnEvent(SpaceshipLaserEvent evnt) { }
        public virtual void OnEvent(StabNobleEvent evnt) { }
        /// <summary>
        /// The handlers follow the interface order of the base list, one per event type, which
        /// makes a missing stub easy to spot.
        /// </summary>
        public virtual void OnEvent(TimerUpdateEvent evnt) { }
    }
}
