/*
 * Sets up game data at startup and derives the player's session identity from it. Initialise loads
 * saved data, builds the VIP ID set and picks this week's free game mode. Start then applies frame
 * and quality settings from the saved data and fills in the name, Steam ID, VIP and premium flags,
 * either with developer placeholders or from Steam. The player-data path recomputes isPremiumBuild
 * before the one-time progress migration reads it. The shared GameData asset carries the results,
 * such as weeklyFreeGameMode and isPremiumBuild, to other code.
 */
using JustActNatural.Core;
using System.Collections.Generic;
using JustActNatural.Data;
using System;
using System.Linq;
using UnityEngine;
using System.Globalization;
using HeathenEngineering.SteamworksIntegration;

public class DataManager : Singleton<DataManager>
{
    public GameData data;

    [SerializeField] private List<UnlockableData> _unlocks = new List<UnlockableData>();
    [SerializeField] private List<GameModeData> _gameModes = new List<GameModeData>();

    [SerializeField] private SteamworksBehaviour _stb;
    [SerializeField] private SteamAchievementHandler _steamAchievements;
    [SerializeField] private DownloadableContentObject _dlc;
    [SerializeField] private SteamVIPsData _steamVIPData;

    public string steamName;
    public bool isVIP;

    /// <summary>
    /// Filled once by BuildVIPList and read by BuildPlayerData, so Initialise has to run before the
    /// player data is built or no one is treated as VIP.
    /// </summary>
    private List<ulong> _vipSteamIDs = new List<ulong>();
    private ulong _steamID;

    public PlayerSaveData GetPlayerSavedData { get { return DataPersistenceManager.Instance.GetPlayerData; } }
    public SteamAchievementHandler GetSteamAchievements { get { return _steamAchievements; } }

    public void Initialise()
    {
        GetGameData();
        BuildVIPList();
        DetermineFreeGameMode();
    }

    /// <summary>
    /// Runs at most once per save: the DidProgressMigration flag is set and saved right away. It
    /// reads isPremiumBuild, so it has to run after BuildPlayerData sets that flag (2500 EXP for
    /// premium, 500 otherwise).
    /// </summary>
    private void DataFix()
    {
        if(!GetPlayerSavedData.PlayerProgress.DidProgressMigration)
        {
            if (data.isPremiumBuild)
            {
                GetPlayerSavedData.PlayerProgress.TotalEXP = 2500;
            }

            else
            {
                GetPlayerSavedData.PlayerProgress.TotalEXP = 500;
            }

            GetPlayerSavedData.PlayerProgress.DidProgressMigration = true;
            DataPersistenceManager.Instance.Save();
        }
    }

    private void Start()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        // The quality level comes from saved settings, so the data loaded in GetGameData must
        // already be present.
        QualitySettings.SetQualityLevel(GetPlayerSavedData.PlayerSettings.QualityLevel, false);

        if (data.isDeveloperMode)
        {
            EditorTesting();
        }

        else
        {
            BuildPlayerData();
        }
    }

    private void GetGameData()
    {
        if (data.testNet)
        {
            // Called only when testNet is set, and always before Load.
            DataPersistenceManager.Instance.SetDisablePersistence(false);
        }

        DataPersistenceManager.Instance.Load();
    }

    private void EditorTesting()
    {
        // Random.Range with int bounds excludes the maximum, so the suffix runs from 1 to 998.
        steamName = "BoltDev_" + UnityEngine.Random.Range(1, 999).ToString();
        _steamID = 0;
        isVIP = true;
    }

    private void BuildPlayerData()
    {
        _stb.enabled = true;
        steamName = UserData.Me.Name;
        _steamID = UserData.Me.SteamId;
        // A linear search of the VIP list built from the SteamVIPs asset.
        isVIP = _vipSteamIDs.Contains(_steamID);

        // The serialized value is overwritten here: for example, a build without the DLC
        // subscription and not in developer mode ends with isPremiumBuild false.
        if (_dlc.IsSubscribed || (data.isDeveloperMode && data.isPremiumBuild))
        {
            data.isPremiumBuild = true;
        }
        else
        {
            data.isPremiumBuild = false;
        }

        DataFix();
    }

    public string GetVIPName()
    {
        // The hue swings between 0.1 and 0.55 as cos moves from -1 to 1. At startup time 0, cos(1)
        // ≈ 0.540 gives a hue of about 0.447. The colour is fully saturated and bright and changes
        // with real time, so each call can return a different tag.
        string hex = ColorUtility.ToHtmlStringRGB(Color.HSVToRGB(Mathf.Cos(Time.realtimeSinceStartup + 1f) * 0.225f + 0.325f, 1f, 1f));
        return $"<color=#{hex}>" + steamName + "</color>";
    }

    public Sprite FindIcon(int itemID)
    {
        // Only unlocks of the Icon type are searched. If several share an ID, Find returns the
        // first in list order.
        var available = _unlocks.Where(x => x.Unlockable == UnlockType.Icon).ToList();
        var item = available.Find(i => i.ItemID == itemID);
        return item.DisplayIcon;
    }

    public Sprite FindNameCard(int itemID)
    {
        var available = _unlocks.Where(x => x.Unlockable == UnlockType.NameCard).ToList();
        var item = available.Find(i => i.ItemID == itemID);
        return item.DisplayIcon;
    }

    private void DetermineFreeGameMode()
    {
        CultureInfo ciCurr = new CultureInfo("en-US");
        Calendar calendar = ciCurr.Calendar;
        CalendarWeekRule weekRule = ciCurr.DateTimeFormat.CalendarWeekRule;
        DayOfWeek firstDOW = ciCurr.DateTimeFormat.FirstDayOfWeek;

        // Week numbers follow the en-US calendar rule and first day of the week, and use local
        // time.
        int week = calendar.GetWeekOfYear(System.DateTime.Now, weekRule, firstDOW);

        // This rotates through the list one mode per week. For example, week 14 with 4 modes
        // selects index 2. The list needs at least one entry.
        data.weeklyFreeGameMode = _gameModes[week % _gameModes.Count];
    }

    private void BuildVIPList()
    {
        for (int i = 0; i < _steamVIPData.SteamVIPs.Count; i++)
        {
            _vipSteamIDs.Add(_steamVIPData.SteamVIPs[i].ID);
        }
    }

}
public enum QuatazaLog
{
    Network,
    Data,
}

public enum UnlockAccess
{
    Free,
    VIP,
    Premium,
}

public enum UnlockCondition
{
    GamesWon,
    GamesPlayed,
    GamesHosted,
    Experience,
    Achievement,
    Kills,
    ScavengersPoints,
    CloutChasersPoints,
    AssassinsKills,
    GooseOnTheLoosePoints,
    PointsOnICB,
    PointsOnSpaceShip,
    PointsOnSushi,
    PointsOnStink,
}

public enum UnlockType
{
    Icon,
    Skin,
    NameCard,
}
