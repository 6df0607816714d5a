// Stand-in for HeathenEngineering's DLC asset (HeathenEngineering.SteamworksIntegration.DownloadableContentObject).
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("PremiumHost")]

namespace HeathenEngineering.SteamworksIntegration
{
    /// <summary>
    /// Nobody owns the DLC here: IsSubscribed is false unless a test's own start (tests/PremiumHost) sets it
    /// through the internal setter.
    /// </summary>
    public class DownloadableContentObject : ScriptableObject
    {
        public bool IsSubscribed { get; internal set; }
    }
}
