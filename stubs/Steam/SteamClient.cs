// Stand-in for the Steam client (Steamworks): the signed-in user and the achievements stored for them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// The user comes from the settings STEAM_NAME and STEAM_ID. Achievements set with
    /// SetAchievement are kept in memory until StoreStats writes them to a file per user in
    /// Application.persistentDataPath.
    /// </summary>
    internal static class SteamClient
    {
        private static HashSet<string> _achieved;

        public static string Name
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("STEAM_NAME");
                return string.IsNullOrEmpty(name) ? "Player" : name;
            }
        }

        public static ulong SteamId
        {
            get
            {
                ulong id;
                return ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_ID"), out id) ? id : 76561190000000000UL;
            }
        }

        public static bool IsAchieved(string id)
        {
            return Achieved.Contains(id);
        }

        public static void SetAchievement(string id)
        {
            Achieved.Add(id);
        }

        public static void StoreStats()
        {
            string path = AchievementsPath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, Achieved);
        }

        private static HashSet<string> Achieved
        {
            get
            {
                if (_achieved == null)
                {
                    string path = AchievementsPath;
                    _achieved = File.Exists(path)
                        ? new HashSet<string>(File.ReadAllLines(path))
                        : new HashSet<string>();
                }

                return _achieved;
            }
        }

        private static string AchievementsPath
        {
            get { return Path.Combine(Application.persistentDataPath, "steam", SteamId + "_achievements.txt"); }
        }
    }
}
