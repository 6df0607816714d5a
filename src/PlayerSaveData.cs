/*
 * Root saved object; the constructor creates all three sections, so fresh data never lacks
 * settings or progress.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSaveData
{
    private string _fileName;
    public string FileVersion;
    public GameSettingsData GameSettings;
    public PlayerSettingsData PlayerSettings;
    public PlayerProgressData PlayerProgress;
    public long LastUpdated;
    
    public PlayerSaveData()
    {  
        GameSettings = new GameSettingsData();
        PlayerSettings = new PlayerSettingsData();
        PlayerProgress = new PlayerProgressData();
    }
}
