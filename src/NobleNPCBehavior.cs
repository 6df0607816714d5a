using Photon.Bolt;
using TMPro;
using JustActNatural.Networking;
using JustActNatural.Core;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class NobleNPCBehavior : GlobalEventListener
{
    public int health;
    public bool isKing;
    public TextMeshPro hpNumberDisplay;
    public ParticleSystem bloodPS;
    private bool _killedByPlayer;
    private KillTheKingManager _manager;
    private int _myDisplayIndexNumber;

    void Start()
    {
        // Kings get one more hit with 7 or more players and two fewer with 4 or fewer. For
        // example, health 5 becomes 6 or 3.
        if (isKing && ConnectionManager.Instance.players.Count >= 7)
        {
            health += 1;
        }
        if(isKing && ConnectionManager.Instance.players.Count <= 4)
        {
            health -= 2;
        }
        hpNumberDisplay.text = health.ToString();
        _manager = StageManager.Instance as KillTheKingManager;
        // The returned slot ties this noble to its UI health display for all later updates.
        _myDisplayIndexNumber = _manager.ActivateNobleHealthDisplay(isKing);
        _manager.targetsHealthDisplays[_myDisplayIndexNumber].GetComponent<UIKillTheKingHealthDisplay>().Populate(health);
    }
    
    //when someone triggers the stabnobleevent, this scripts checks to make sure its this npc that was the target, then 
    //affects the behavior for this npc
    public override void OnEvent(StabNobleEvent evnt)
    {
        // Every noble receives the event, and only the targeted entity reacts.
        if(evnt.TargetNoble == GetComponent<NPCEntityController>().entity)
        {
            _manager.targetsHealthDisplays[_myDisplayIndexNumber].GetComponent<UIKillTheKingHealthDisplay>().DecreaseHealth();
            SoundManager.Instance.Play("stabSFX");
            bloodPS.Play();
            health--;
            hpNumberDisplay.text = health.ToString();
            if (health <= 0)
            {
                Death();
            }
        }
    }
    void Death()
    {
        // Set before destruction so OnDestroy can tell a kill from other teardown.
        _killedByPlayer = true;

        // Only the server destroys the networked object.
        if (BoltNetwork.IsServer)
        {
            //destroys the destroyable object local to the server
            BoltNetwork.Destroy(gameObject);
        }
    }

    void OnDestroy() 
    {
        //when a noble is killed, this removes one from the game count. 
        _manager.targetsHealthDisplays[_myDisplayIndexNumber].GetComponent<UIKillTheKingHealthDisplay>().DecreaseHealth();
        _manager.numOfNobles -= 1;
        Debug.Log("Noble Death Read here!" + _manager.numOfNobles.ToString());
        // Only a kill can end the round. Other destruction just lowers the count.
        if(_manager.numOfNobles <= 0 && _killedByPlayer == true)
        {
            _manager.AllNoblesKilled();
        }
    }
}
