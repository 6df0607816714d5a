using UnityEngine;
using JustActNatural.Core;

public class QuatazaLogger : Singleton<QuatazaLogger>
{
    [SerializeField] private DataPersistenceManager _dataManager;

    [SerializeField] private bool _debugNetwork;
    [SerializeField] private bool _debugData;


    /// <summary>
    /// A message prints only when its category's flag is on; any other QuatazaLog value is dropped
    /// without output.
    /// </summary>
    public void Log(string message, QuatazaLog type)
    {
        switch(type)
        {
            case QuatazaLog.Network:
                if(!_debugNetwork)
                    return;

                Debug.Log("[Network] " + message);
                break;
            case QuatazaLog.Data:
                if(!_debugData)
                    return;

                Debug.Log("[Data] " + message);
                break;
            default:
                break;
        }
    }
}
