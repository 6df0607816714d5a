/*
 * A trap that fires once when a player other than its owner enters it: it plays an alarm, spawns
 * smoke at the trap, may freeze that player, then destroys itself.
 */
using UnityEngine;
using Photon.Bolt;
using InPlainSight.Entity;
using JustActNatural.Networking;

public class ItemBoobyTrap : MonoBehaviour
{
    public BoltEntity owner;
    public AudioClip boobyTrapAlarm;
    public GameObject boobyTrapSmoke;

    private void OnTriggerEnter(Collider other)
    {
        // With no owner set, the trap ignores every entry.
        if(other.tag == "Player" && owner != null)
        {
            
            if(other.gameObject.GetComponentInParent<HiderEntity>().entity != owner)
            {
                Debug.Log("TRAP COLLISION:" + owner.name + other.gameObject.name);
                Singleton<SoundManager>.Instance.Play(boobyTrapAlarm, false);
                Instantiate(boobyTrapSmoke, transform.position, Quaternion.identity);
                // The 1.5-second freeze needs more than four connected players, and it runs on the
                // victim's PlayerItemAction, so destroying the trap does not stop it.
                if(ConnectionManager.Instance.players.Count > 4)
                    if(other.gameObject.GetComponentInParent<PlayerItemAction>().enabled)
                        other.gameObject.GetComponentInParent<PlayerItemAction>().StartCoroutine(other.gameObject.GetComponentInParent<PlayerItemAction>().Freeze(1.5f));
                Destroy(this.gameObject);
            }
        }
    }
}
