/*
 * Turns JSON entries into achievement assets registered in the Steam settings list, which Find
 * then searches by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using HeathenEngineering.SteamworksIntegration;
using UnityEngine;

namespace Player
{
    /// <summary>The game's achievements (the store's settings asset), from Data/Achievements.json.</summary>
    public static class Achievements
    {
        public static void Load(IEnumerable<JsonElement> list)
        {
            foreach (var e in list)
            {
                var a = ScriptableObject.CreateInstance<AchievementObject>();
                // Fields named in the entry overwrite the new asset's; Name only sets the object
                // name.
                JsonUtility.FromJsonOverwrite(e.GetRawText(), a);
                a.name = e.GetProperty("Name").GetString();
                SteamSettings.Achievements.Add(a);
            }
        }

        public static AchievementObject Find(string id)
        {
            // First throws if no loaded achievement has this Id.
            return SteamSettings.Achievements.First(a => a.Id == id);
        }
    }
}
