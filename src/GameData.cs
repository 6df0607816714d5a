/*
 * Holds build-wide settings as an asset. GetAppID returns the test-network ID when testNet is set
 * and the main-network ID otherwise.
 */
using JustActNatural.Networking;
using UnityEngine;

public class GameData : ScriptableObject
{
    public bool isDeveloperMode;
    public bool testNet;
    public string currentBuildIndex;
    public string testNetID;
    public string mainNetID;
    public bool isPremiumBuild;
    public GameModeData weeklyFreeGameMode;

    public string GetAppID()
    {
        if (!testNet)
        {
            return mainNetID;
        }
        else
        {
            return testNetID;
        }
    }
}
