// Stand-in for the Photon cloud platform of Bolt (UdpKit.Platform, UdpKit.Platform.Photon, ExitGames.Client.Photon): regions and session properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Room properties; a missing key reads as null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out var value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace UdpKit.Platform.Photon
{
    public class PhotonRegion
    {
        /// <summary>
        /// This stub's Regions enum has only EU, while Bolt's PhotonRegion.Regions lists many
        /// Photon Cloud regions.
        /// </summary>
        public enum Regions
        {
            EU
        }

        internal string Code { get; private set; }

        private PhotonRegion(string code) { Code = code; }

        public static PhotonRegion GetRegion(string code)
        {
            return new PhotonRegion((code ?? "").ToLowerInvariant());
        }

        public static PhotonRegion GetRegion(Regions region)
        {
            return GetRegion(region.ToString());
        }

        public override string ToString() { return Code; }
    }

    public class PhotonSession : UdpSession
    {
        public ExitGames.Client.Photon.Hashtable Properties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();
    }
}

namespace UdpKit.Platform
{
    public class PhotonPlatformConfig
    {
        public string AppId { get; set; }
        public Photon.PhotonRegion Region { get; set; }
        public bool UsePunchThrough { get; set; }
        public float RoomCreateTimeout { get; set; }
        public float RoomJoinTimeout { get; set; }
    }

    public class PhotonPlatform
    {
        internal PhotonPlatformConfig Config { get; private set; }

        public PhotonPlatform(PhotonPlatformConfig config) { Config = config; }
    }
}
