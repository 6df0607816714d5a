// Stand-in for HeathenEngineering's Steam settings (HeathenEngineering.SteamworksIntegration.SteamSettings).
using System.Collections.Generic;

namespace HeathenEngineering.SteamworksIntegration
{
    /// <summary>
    /// The achievements the game knows; the start program fills the list from its data files.
    /// </summary>
    public static class SteamSettings
    {
        public static List<AchievementObject> Achievements { get; } = new List<AchievementObject>();
    }
}
