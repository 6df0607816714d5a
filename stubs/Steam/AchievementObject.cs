// Stand-in for HeathenEngineering's achievement asset (HeathenEngineering.SteamworksIntegration.AchievementObject).
using Steamworks;
using UnityEngine;

namespace HeathenEngineering.SteamworksIntegration
{
    /// <summary>
    /// Unlock marks the achievement for the current user; Store keeps it across runs.
    /// </summary>
    public class AchievementObject : ScriptableObject
    {
        public string Id;

        public bool IsAchieved
        {
            get { return SteamClient.IsAchieved(Id); }
        }

        public void Unlock()
        {
            SteamClient.SetAchievement(Id);
        }

        public void Store()
        {
            SteamClient.StoreStats();
        }
    }
}
