/*
 * When a collider tagged "NPC" enters this trigger, the first NPCEntityController found on that
 * collider's object or its parents is given this trigger's directionChange vector.
 */
using UnityEngine;

namespace JustActNatural.Networking
{
    public class DeathRaceChangeTrigger : MonoBehaviour
    {
        // Changes the direction of NPCs that enter this trigger.

        public Vector3 directionChange;

        private void OnTriggerEnter(Collider other)
        {
            if(other.tag == "NPC")
            {
                Debug.Log("NPC ENTER CHANGE BOX");

                other.GetComponentInParent<NPCEntityController>().UpdateDeathRaceDirection(directionChange);
            }
        }
    }
}
