/*
 * Data-only lobby entry that holds a stage's scene name and a premium flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyStageItem : MonoBehaviour
{
    public string sceneName;
    public bool isPremiumStage;
}
