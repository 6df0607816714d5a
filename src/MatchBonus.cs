/*
 * Defines a match bonus as an editor-created asset that pairs one bonus kind with its title and
 * description text.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "QUATAZA/MatchBonusSO")]
public class MatchBonus : ScriptableObject 
{
    public enum BONUSES
    {
        MostKills,
        MostDeaths,
        MostDistance,
        MostItems,
        MostPointsLostOneRound,
        MostPointsGainedOneRound,
        MostTimesSurvived,
        GiveMeMoney
    }
    public BONUSES myBonus;
    public string bonusDescription;
    public string bonusTitle;

}
