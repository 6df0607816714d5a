/*
 * A ScriptableObject asset holding a serializable list of entries, each pairing a display name
 * with an unsigned 64-bit ID.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace JustActNatural.Data
{
    [ManageableData]
    public class SteamVIPsData : ScriptableObject
    {
        public List<SteamVIP> SteamVIPs = new List<SteamVIP> ();
    }
    
    [Serializable]
    public class SteamVIP
    {
        public string Name;
        public ulong ID;
    }
}
