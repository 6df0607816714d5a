/*
 * Reads the game's JSON data files from a Data folder beside the executable and turns each record
 * into a named ScriptableObject, kept in static dictionaries and lists. LoadAll must run once
 * before anything reads these members. It loads achievements first, then game data, modes, items,
 * unlockables, match bonuses and VIP data. Records are filled by JsonUtility, while keys starting
 * with "@" are read by hand from System.Text.Json elements to link achievements and skin kinds.
 * The lookup helpers below only query what LoadAll stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using JustActNatural.Data;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The game's data assets, read from the plain data files in Data/ (copied from src/Data).
    /// </summary>
    public static class GameAssets
    {
        public static GameData GameData;
        /// <summary>
        /// Keyed by file name without extension. The keys of Items are the names that
        /// HiderItemNames and SeekerItemNames look up.
        /// </summary>
        public static readonly Dictionary<string, GameModeData> Modes = new Dictionary<string, GameModeData>();
        public static readonly Dictionary<string, Item> Items = new Dictionary<string, Item>();
        public static readonly List<UnlockableData> Unlocks = new List<UnlockableData>();
        public static SteamVIPsData Vips;
        public static readonly List<MatchBonus> Bonuses = new List<MatchBonus>();
        /// <summary>The skin unlockables with their kind: "hat", "shirt" or "seeker".</summary>
        public static readonly List<(UnlockableData Data, string Kind)> Skins = new List<(UnlockableData, string)>();

        static string Dir => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Creates a fresh instance, names it, then overwrites its serialized fields from the JSON.
        /// Fields absent from the JSON keep the type's defaults.
        /// </summary>
        static T Load<T>(string json, string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            JsonUtility.FromJsonOverwrite(json, asset);
            return asset;
        }

        static T LoadFile<T>(string path) where T : ScriptableObject
        {
            return Load<T>(File.ReadAllText(path), Path.GetFileNameWithoutExtension(path));
        }

        static IEnumerable<(string Name, string Json, JsonElement Element)> Folder(string folder)
        {
            // Sorting the paths makes the load order the same whatever order the file system
            // returns them in.
            foreach (var path in Directory.GetFiles(Path.Combine(Dir, folder), "*.json").OrderBy(p => p))
            {
                string json = File.ReadAllText(path);
                yield return (Path.GetFileNameWithoutExtension(path), json, JsonDocument.Parse(json).RootElement);
            }
        }

        static IEnumerable<JsonElement> List(string file)
        {
            // The file's root must be a JSON array, or EnumerateArray throws.
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(Dir, file))).RootElement.EnumerateArray();
        }

        public static void LoadAll()
        {
            // Achievements go first because unlockable entries resolve their "@AchievementData" id
            // through Achievements.Find. LoadAll appends to the lists, so a second call would
            // duplicate their entries while the dictionaries would just be overwritten.
            Achievements.Load(List("Achievements.json"));
            GameData = LoadFile<GameData>(Path.Combine(Dir, "GameData.json"));
            foreach (var f in Folder("GameModes"))
            {
                Modes[f.Name] = Load<GameModeData>(f.Json, f.Name);
            }
            foreach (var f in Folder("Items"))
            {
                Items[f.Name] = Load<Item>(f.Json, f.Name);
            }
            foreach (var e in List("Unlockables.json"))
            {
                // GetProperty throws if an entry lacks "UnlockableName".
                var u = Load<UnlockableData>(e.GetRawText(), e.GetProperty("UnlockableName").GetString());
                // A field name cannot contain "@", so JsonUtility skips these keys and they are
                // applied here.
                if (e.TryGetProperty("@AchievementData", out var id))
                {
                    u.AchievementData = Achievements.Find(id.GetString());
                }
                Unlocks.Add(u);
                // Only entries with "@Kind" become skins, so Skins is a subset of Unlocks in file
                // order.
                if (e.TryGetProperty("@Kind", out var kind))
                {
                    Skins.Add((u, kind.GetString()));
                }
            }
            foreach (var e in List("MatchBonuses.json"))
            {
                Bonuses.Add(Load<MatchBonus>(e.GetRawText(), e.GetProperty("bonusTitle").GetString()));
            }
            Vips = LoadFile<SteamVIPsData>(Path.Combine(Dir, "SteamVIPs.json"));
        }

        public static GameModeData Mode(GameModeData.GameModeType type)
        {
            // Throws if no loaded mode has this type. If several do, dictionary enumeration order
            // decides which is returned.
            return Modes.Values.First(m => m.gameMode == type);
        }

        /// <summary>The modes in the order of their type (the lobby's order), Party included or not.</summary>
        public static List<GameModeData> ModeList(bool party)
        {
            return Modes.Values.Where(m => party || m.gameMode != GameModeData.GameModeType.PARTY).OrderBy(m => (int)m.gameMode).ToList();
        }

        public static List<UnlockableData> UnlocksOf(UnlockType type)
        {
            return Unlocks.Where(u => u.Unlockable == type).ToList();
        }

        static readonly string[] HiderItemNames =
        {
            "Item_ClothesSwap", "Item_Teleport", "Item_FreezeZone", "Item_AssassinVision", "Item_Icicle",
            "Item_SmokeBomb", "Item_SmokeBombShorterCooldown", "Item_BoobyTrap",
        };

        static readonly string[] SeekerItemNames =
        {
            "Item_ClothesClue", "Item_Elimination", "Item_SniperVision", "Item_FreezeRay",
        };

        /// <summary>
        /// Builds a new list on every access and throws KeyNotFoundException if a named item file
        /// was not loaded.
        /// </summary>
        public static List<Item> HiderItems => HiderItemNames.Select(n => Items[n]).ToList();
        public static List<Item> SeekerItems => SeekerItemNames.Select(n => Items[n]).ToList();
    }
}
