// Stand-in for HeathenEngineering's Steam start-up component (HeathenEngineering.SteamworksIntegration.SteamworksBehaviour).
using UnityEngine;

namespace HeathenEngineering.SteamworksIntegration
{
    /// <summary>
    /// The stand-in client needs no start-up, so this component does nothing.
    /// </summary>
    public class SteamworksBehaviour : MonoBehaviour
    {
    }
}
