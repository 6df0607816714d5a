/*
 * Runs three per-match bonus contests that persist across scenes. On the server, Start chooses
 * three bonuses, and five seconds later SendDelay creates their tallies and sends their titles to
 * every peer. Clients rebuild the same bonuses by title in OnEvent. During play, LocalUpdateBonus,
 * CheckMaxPoints and CheckMaxPointsLost update the local tallies, but only for chosen bonuses.
 * When the winner display scene loads, the tallies are copied into the local player's state. Six
 * seconds later, each bonus goes to the highest value, and the local player gets 10 score for each
 * bonus it wins.
 */
using Photon.Bolt;
using System.Collections;
using System.Collections.Generic;
using JustActNatural.Networking;
using JustActNatural.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WinnerRewardsManager : GlobalEventListener
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance replaces any earlier one.
    /// </summary>
    public static WinnerRewardsManager Instance;

    public List<MatchBonus> possibleBonuses = new List<MatchBonus>();
    public List<MatchBonus> _matchBonuses = new List<MatchBonus>();
    /// <summary>
    /// Holds one running value per chosen bonus type. Only the three chosen types are keys, so
    /// updates for any other bonus are ignored.
    /// </summary>
    Dictionary<MatchBonus.BONUSES, float> _matchBonusValues = new Dictionary<MatchBonus.BONUSES, float>();

    /// <summary>
    /// Filled in bonus order, one entry per bonus. An entry is null when no player's value went
    /// above zero.
    /// </summary>
    public List<PlayerEntityController> _winners = new List<PlayerEntityController>();

    /// <summary>
    /// The best single-round gain and loss so far, both stored as positive magnitudes.
    /// </summary>
    int _maxPointsEarned = 0;
    int _maxPointsLost = 0;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
        // Registration lets OnEvent receive MatchBonusSetEvent.
        BoltNetwork.AddGlobalEventListener(this);
        // Removed again in OnDestroy.
        SceneManager.sceneLoaded += SceneLoaded;
    }

    // [ BOLT SERVER FUNC ]
    void Start()
    {
        if (BoltNetwork.IsServer)
        {
            // Each call adds one bonus that has not been chosen yet. possibleBonuses needs at
            // least three entries for indices 0 to 2 below to exist.
            for (int i = 0; i < 3; i++)
            {
                DetermineMatchBonuses();
            }
            Debug.Log("Bonuses set:" + _matchBonuses[0].myBonus + " |" + _matchBonuses[1].myBonus + "|" + _matchBonuses[2].myBonus);
            // SendDelay is called by its method name after five seconds, so renaming that method
            // breaks the call without a compile error.
            Invoke("SendDelay", 5);
        }
    }

    void SendDelay()
    {
        // Dictionary.Add throws on a repeated key, so the three chosen bonuses must have different
        // myBonus types.
        _matchBonusValues.Add(_matchBonuses[0].myBonus, 0);
        _matchBonusValues.Add(_matchBonuses[1].myBonus, 0);
        _matchBonusValues.Add(_matchBonuses[2].myBonus, 0);

        // Everyone includes the server, which is why OnEvent returns early there; the server
        // already has its list.
        MatchBonusSetEvent evnt = MatchBonusSetEvent.Create(GlobalTargets.Everyone, ReliabilityModes.ReliableOrdered);
        evnt.Bonus1 = _matchBonuses[0].bonusTitle;
        evnt.Bonus2 = _matchBonuses[1].bonusTitle;
        evnt.Bonus3 = _matchBonuses[2].bonusTitle;
        evnt.Send();

    }

    public override void OnEvent(MatchBonusSetEvent evnt)
    {
        Debug.Log("Bonuses recieved");
        if (BoltNetwork.IsServer)
        {
            return;
        }

        // Three null placeholders are filled by position, whatever order the matches come in.
        for (int i = 0; i < 3; i++)
        {
            _matchBonuses.Add(null);
        }

        foreach (MatchBonus bonus in possibleBonuses)
        {
            // Thanks to continue, a bonus can fill at most one slot. If two possible bonuses share
            // a title, the later one wins. A sent title with no match in this client's list leaves
            // its slot null.
            if (bonus.bonusTitle == evnt.Bonus1)
            {
                _matchBonuses[0] = bonus;
                continue;
            }

            if (bonus.bonusTitle == evnt.Bonus2)
            {
                _matchBonuses[1] = bonus;
                continue;
            }

            if (bonus.bonusTitle == evnt.Bonus3)
            {
                _matchBonuses[2] = bonus;
                continue;
            }
        }

        // Clients end up with the same three keys as the server, in the same slot order.
        _matchBonusValues.Add(_matchBonuses[0].myBonus, 0);
        _matchBonusValues.Add(_matchBonuses[1].myBonus, 0);
        _matchBonusValues.Add(_matchBonuses[2].myBonus, 0);
        Debug.Log("Bonuses recieved:" + _matchBonuses[0].myBonus + " |" + _matchBonuses[1].myBonus + "|" + _matchBonuses[2].myBonus);
    }


    // [ BOLT SERVER FUNC ]
    void DetermineMatchBonuses()
    {
        // Picks a random bonus. If it is already chosen, the first unchosen bonus in list order is
        // added instead. Example: possible [A,B,C,D], chosen [A,C], random picks C, so B is added.
        // If every bonus is taken, nothing is added.
        int randBonus = UnityEngine.Random.Range(0, possibleBonuses.Count);
        if (!_matchBonuses.Contains(possibleBonuses[randBonus]))
        {
            _matchBonuses.Add(possibleBonuses[randBonus]);
            return;
        }
        else
        {
            int i = 0;
            foreach (MatchBonus bonus in possibleBonuses)
            {
                if (!_matchBonuses.Contains(possibleBonuses[i]))
                {
                    _matchBonuses.Add(possibleBonuses[i]);
                    return;
                }
                i++;
            }
        }
    }



    /// <summary>
    /// The sceneLoaded handler compares by scene name, so renaming either scene turns that branch
    /// off.
    /// </summary>
    void SceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        // If we are on the winner screen, send the bonus values over the network
        if (_scene.name == "U_WinnerDisplayScreen")
        {
            SendNetworkValues();
        }

        // If we are on the main menu, destroy this object.
        if (_scene.name == "U_MainMenu")
        {
            Destroy(gameObject);
        }
    }

// ***************************************************************************************** UPDATE LOCAL 
    public void LocalUpdateBonus(MatchBonus.BONUSES _bonus, float _updateAmnt)
    {
        // Bonuses not chosen for this match are ignored without notice.
        if (_matchBonusValues.ContainsKey(_bonus))
        {
            _matchBonusValues[_bonus] += _updateAmnt;
            Debug.Log("Bonuses updated bonus:" + _bonus);
        }
    }

    public void CheckMaxPoints(int _pointsEarnedThisRound)
    {
        // The tally is replaced, not added to, so it holds the best single round. Example: rounds
        // of 5, 12 and 8 leave 12.
        if (_pointsEarnedThisRound > 0 && _matchBonusValues.ContainsKey(MatchBonus.BONUSES.MostPointsGainedOneRound))
        {
            if (_pointsEarnedThisRound > _maxPointsEarned)
            {
                _maxPointsEarned = _pointsEarnedThisRound;
                _matchBonusValues[MatchBonus.BONUSES.MostPointsGainedOneRound] = _maxPointsEarned;
            }
        }
    }

    public void CheckMaxPointsLost(int _pointsLostThisRound)
    {
        // Losses come in as negative numbers and are stored as magnitudes. Example: -7, then -3,
        // leaves 7.
        if (_pointsLostThisRound < 0 && _matchBonusValues.ContainsKey(MatchBonus.BONUSES.MostPointsLostOneRound))
        {
            if (Mathf.Abs(_pointsLostThisRound) > _maxPointsLost)
            {
                _maxPointsLost = Mathf.Abs(_pointsLostThisRound);
                _matchBonusValues[MatchBonus.BONUSES.MostPointsLostOneRound] = _maxPointsLost;
            }
        }
    }

// ***************************************************************************************** SEND NETWORK VALUES
    void SendNetworkValues()
    {
        List<float> _values = new List<float>();
        // Needs three tallies, so SendDelay or OnEvent must have run before the winner scene
        // loads, or the indexing below fails.
        foreach (float _value in _matchBonusValues.Values)
        {
            _values.Add(_value);
        }

        Debug.Log("Bonuses sent network:" + _values[0]);
        Debug.Log("Bonuses sent network:" + _values[1]);
        Debug.Log("Bonuses sent network:" + _values[2]);
        // The local tallies go into the local entity's networked state. DetermineWinners later
        // reads them back from every player's state.
        ConnectionManager.Instance.localEntityController.state.MatchBonus1 = _values[0];
        ConnectionManager.Instance.localEntityController.state.MatchBonus2 = _values[1];
        ConnectionManager.Instance.localEntityController.state.MatchBonus3 = _values[2];
        Debug.Log("Bonuses sent network:" + _values[0] + " |" + _values[1] + "|" + _values[2]);
        StartCoroutine(DetermineWinners());
    }

    IEnumerator DetermineWinners()
    {
        // The reads happen six seconds after this peer wrote its own values. Other players' values
        // are whatever has reached this peer by then.
        yield return new WaitForSeconds(6f);

        // The bests start at zero and the comparison is strict. A bonus that nobody scored above
        // zero on has no winner, and on a tie the first player in iteration order wins.
        float _bestOne = 0;
        float _bestTwo = 0;
        float _bestThree = 0;
        PlayerEntityController _one = null;
        PlayerEntityController _two = null;
        PlayerEntityController _three = null;

        foreach (PlayerEntityController player in ConnectionManager.Instance.players.Values)
        {
            if (player.state.MatchBonus1 > _bestOne)
            {
                _bestOne = player.state.MatchBonus1;
                _one = player;
            }

            if (player.state.MatchBonus2 > _bestTwo)
            {
                _bestTwo = player.state.MatchBonus2;
                _two = player;
            }

            if (player.state.MatchBonus3 > _bestThree)
            {
                _bestThree = player.state.MatchBonus3;
                _three = player;
            }
        }
        Debug.Log("Bonuses determine winner:" + _one + " |" + _two + "|" + _three);
        _winners.Add(_one);
        _winners.Add(_two);
        _winners.Add(_three);

        // One player can win several bonuses and gains 10 per win; winning two gives +20. Each
        // peer only changes its own local player's score.
        foreach (PlayerEntityController winner in _winners)
        {
            if (winner == ConnectionManager.Instance.localEntityController)
            {
                ConnectionManager.Instance.localEntityController.state.PlayerScore += 10;
            }
        }
    }

// ***************************************************************************************** END SEND NETWORK VALUES

    void OnDestroy()
    {
        // Removing the handler stops the static sceneLoaded event from calling into this destroyed
        // object.
        SceneManager.sceneLoaded -= SceneLoaded;
    }
}
