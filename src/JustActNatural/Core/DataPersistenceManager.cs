/*
 * Keeps one PlayerSaveData in memory and reads and writes it through a FileDataHandler rooted at
 * Application.persistentDataPath under the selected profile. InitialiseFileHandler must run first,
 * because Load and Save both use the handler it creates. When Load finds nothing, NewGame makes
 * fresh data and saves it at once. Turning persistence off makes Load and Save do nothing and
 * leaves the in-memory data as it is.
 */
using UnityEngine;

namespace JustActNatural.Core
{
    public class DataPersistenceManager : Singleton<DataPersistenceManager>
    {
        [SerializeField] private bool _disableDataPersistence = false;
        [SerializeField] private string _fileName;
        
        private PlayerSaveData _gameData;
        private FileDataHandler _dataHandler;

        [SerializeField] private string _selectedProfileId;
        public PlayerSaveData GetPlayerData => _gameData;
        
        public bool HasGameData => _gameData != null;
        
        // Returns Value
        public bool SetDisablePersistence(bool disable) => _disableDataPersistence = disable;
        /// <summary>
        /// Also replaces any data in memory with defaults, so calling it after Load throws away
        /// what was read.
        /// </summary>
        public void InitialiseFileHandler()
        {
            _gameData = new PlayerSaveData();
            _dataHandler = new FileDataHandler(Application.persistentDataPath, _fileName,false);
        }

        public void NewGame()
        {
            Singleton<QuatazaLogger>.Instance.Log("Creating a new data file.", QuatazaLog.Data);
            _gameData = new PlayerSaveData();
            
            Save();
        }

        public void Load()
        {
            if (_disableDataPersistence)
                return;
            
            Singleton<QuatazaLogger>.Instance.Log("Loading data file", QuatazaLog.Data);
            _gameData = _dataHandler.Load(_selectedProfileId, true);

            if (_gameData == null)
            {
                Singleton<QuatazaLogger>.Instance.Log("No data was found to load", QuatazaLog.Data);
                NewGame();
            }
        }

        public void Save()
        {
            if (_disableDataPersistence)
                return;
            
            Singleton<QuatazaLogger>.Instance.Log("Saving data file", QuatazaLog.Data);
            
            if (_gameData == null)
            {
                Singleton<QuatazaLogger>.Instance.Log("No data was found to save.", QuatazaLog.Data);
                return;
            }

            // The timestamp is stored as a DateTime binary value and refreshed on each save before
            // writing.
            _gameData.LastUpdated = System.DateTime.Now.ToBinary();
            _dataHandler.Save(_gameData, _selectedProfileId);
        }
    }
}
