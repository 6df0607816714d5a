using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The prefabs (assets) the game instantiates: made once, kept out of every scene.
    /// </summary>
    public static partial class Prefabs
    {
        static readonly Dictionary<string, GameObject> Made = new Dictionary<string, GameObject>();

        /// <summary>Fields the game passes to Instantiate: given a prefab, never a scene object.</summary>
        static readonly HashSet<string> PrefabFields = new HashSet<string>
        {
            "_pointsGainedDisplay", "messagePrefab", "diamondGrabNotification", "finishRaceNotification",
            "scavengersHitNotification", "seekerNotificationPrefab", "assassinsNotification",
            "gooseEatBreadNotification", "nobleStabbedNotification", "kingStabbedNotification",
            "cloutChaserNotification", "headHuntersNotification", "seekerItemNotificationPrefab",
            "jailBreakNotification", "seekerKillSheriffNotification", "missedShotPS", "scoreTextEffect",
            "eatSmokePS", "scoreTextEffectPrefab", "ghostEffect", "fireBeam", "smokeBurstPS",
            "vanishingBeamPrefab", "vanishPS", "boobyTrapSmoke", "finishConfettiPS", "smokeBombSC", "smokeBomb",
            "boobyTrap", "freezeZone", "_IcicleObject", "teleportEffect", "cloudBurstPS", "frostyBoyItem",
            "kickPlayersEntry", "_scoreboardEntry", "serverEntryPrefab", "UIgameManagerPrefab",
            "matchBonusManagerPrefab", "sparklePS",
        };

        /// <summary>Makes every prefab before the first scene, and registers the entity prefabs with Bolt.</summary>
        public static void MakeAll()
        {
            SessionEntry();
            ChatEntry();
            ScoreboardEntry();
            MakeEntities();
        }

        /// <summary>Fields holding the floating points text ("+4") that the game spawns where points are won.</summary>
        static readonly HashSet<string> PopupFields = new HashSet<string> { "_pointsGainedDisplay", "scoreTextEffect", "scoreTextEffectPrefab" };

        /// <summary>The prefab a prefab field gets: the points popup, or a blank effect.</summary>
        public static GameObject ForField(string field, string name)
        {
            return PopupFields.Contains(field) ? PointsPopup() : Blank(name);
        }

        public static bool IsPrefabField(string field)
        {
            return PrefabFields.Contains(field);
        }

        /// <summary>A prefab with nothing in it (an effect whose art is missing).</summary>
        public static GameObject Blank(string name)
        {
            if (!Made.TryGetValue(name, out var prefab))
            {
                prefab = EngineLoop.MakePrefab(new GameObject(name));
                Made[name] = prefab;
            }
            return prefab;
        }

        /// <summary>Makes a prefab once from a builder of its root.</summary>
        public static GameObject Get(string name, System.Action<GameObject> build)
        {
            if (!Made.TryGetValue(name, out var prefab))
            {
                var root = new GameObject(name);
                build(root);
                Build.Defaults(root.GetComponentsInChildren<Component>(true));
                prefab = EngineLoop.MakePrefab(root);
                Made[name] = prefab;
            }
            return prefab;
        }
    }
}
