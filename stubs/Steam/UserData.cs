// Stand-in for HeathenEngineering's Steam user (HeathenEngineering.SteamworksIntegration.UserData).
using Steamworks;

namespace HeathenEngineering.SteamworksIntegration
{
    public struct UserData
    {
        public static UserData Me
        {
            get { return new UserData { Name = SteamClient.Name, SteamId = SteamClient.SteamId }; }
        }

        public string Name { get; private set; }
        public ulong SteamId { get; private set; }
    }
}
