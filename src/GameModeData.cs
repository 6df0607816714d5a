/*
 * Describes one game mode as an editor-created asset: its type, display name, description and
 * icon, plus instruction texts, icons and video clips for hiders and for seekers.
 */
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(menuName = "QUATAZA/GameModeData")]
public class GameModeData : ScriptableObject
{
    public enum GameModeType
    {
        DIAMONDGRAB,
        DEATHRACE,
        KILLTHEKING,
        ASSASSINS,
        PARTY,
        CLOUTCHASERS,
        SCAVENGERS,
        HEADHUNTERS,
        BREBVSGOOSE,
        VAMPIRE
    }
    public GameModeType gameMode;
    public string gameModeName;
    public string gameModeDesccription;
    public Sprite gameModeIcon;
    /// <summary>
    /// Each hider and seeker array starts with three empty slots, which the inspector can resize.
    /// </summary>
    public string[] hiderInstructions = new string[3];
    public Sprite[] hiderInstructionIcons = new Sprite[3];
    public string[] seekerInstructions = new string[3];
    public Sprite[] seekerInstructionIcons = new Sprite[3];
    public VideoClip[] hiderClips = new VideoClip[3];
    public VideoClip[] seekerClips = new VideoClip[3];
}
