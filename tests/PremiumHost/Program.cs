using System.Reflection;
using HeathenEngineering.SteamworksIntegration;
using UnityEngine.SceneManagement;

/// <summary>
/// The tests' own start of a player who owns the premium DLC: the test sets the DLC as owned once the
/// preload scene is built, then the game runs as player/ runs it.
/// </summary>
public static class PremiumHost
{
    public static int Main(string[] args)
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "U_Preload")
            {
                var dlc = (DownloadableContentObject)typeof(DataManager).GetField("_dlc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DataManager.Instance);
                dlc.IsSubscribed = true;
            }
        };
        return Player.Program.Main(args);
    }
}
