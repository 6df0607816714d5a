using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads and writes the save as JSON in directory/profileId/fileName, keeping a backup copy of
/// the last save that read back correctly. With useEncoding the file holds the JSON in Base64
/// rather than as plain text.
/// </summary>
public class FileDataHandler
{
    private const string BACKUP_EXTENSION = ".bak";

    private readonly string _directory;
    private readonly string _fileName;
    private readonly bool _useEncoding;

    public FileDataHandler(string directory, string fileName, bool useEncoding)
    {
        _directory = directory;
        _fileName = fileName;
        _useEncoding = useEncoding;
    }

    /// <summary>
    /// Null when the profile has no save. A save that cannot be read is replaced by its backup
    /// when restoreFromBackup is set; otherwise, or without a backup, it gives null.
    /// </summary>
    public PlayerSaveData Load(string profileId, bool restoreFromBackup)
    {
        string path = GetPath(profileId);

        if (!File.Exists(path))
            return null;

        try
        {
            return Read(path);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Could not read the save at " + path + ": " + e.Message);

            string backupPath = path + BACKUP_EXTENSION;
            if (restoreFromBackup && File.Exists(backupPath))
            {
                File.Copy(backupPath, path, true);
                return Load(profileId, false);
            }

            return null;
        }
    }

    public void Save(PlayerSaveData data, string profileId)
    {
        string path = GetPath(profileId);

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            string text = JsonUtility.ToJson(data, true);
            if (_useEncoding)
            {
                text = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            }

            File.WriteAllText(path, text);

            // Only a save that reads back becomes the backup.
            if (Read(path) != null)
            {
                File.Copy(path, path + BACKUP_EXTENSION, true);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Could not write the save at " + path + ": " + e.Message);
        }
    }

    private PlayerSaveData Read(string path)
    {
        string text = File.ReadAllText(path);
        if (_useEncoding)
        {
            text = Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        return JsonUtility.FromJson<PlayerSaveData>(text);
    }

    private string GetPath(string profileId)
    {
        return Path.Combine(_directory, profileId ?? "", _fileName);
    }
}
