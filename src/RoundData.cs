/*
 * Serializable container for one round's setup and completion flag, with no behaviour of its own.
 * Unity can store and show it inside fields of other objects.
 */
using UnityEngine;
using JustActNatural.Networking;

[System.Serializable]
public class RoundData
{
    public int roundNumber;
    public string roundScene;
    public PlayerEntityController roundSeeker;
    public PlayerEntityController roundSecondSeeker;
    public GameModeData.GameModeType gameMode;
    public bool isComplete;
    public int roundLength;
    public bool isRandomSeeker;

}
