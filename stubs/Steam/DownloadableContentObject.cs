// Stand-in for HeathenEngineering's DLC asset (HeathenEngineering.SteamworksIntegration.DownloadableContentObject).
using System.IO;
using System.Runtime.CompilerServices;
using Steamworks;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace HeathenEngineering.SteamworksIntegration
{
    /// <summary>
    /// Nobody owns the DLC here: IsSubscribed is false unless a test sets it through the internal
    /// setter, or writes the user's licence file (steam/ID_dlc.txt in the data folder), where the
    /// Steam client would keep the user's licences.
    /// </summary>
    public class DownloadableContentObject : ScriptableObject
    {
        public bool IsSubscribed { get; internal set; } = File.Exists(Path.Combine(Application.persistentDataPath, "steam", SteamClient.SteamId + "_dlc.txt"));
    }
}
