using InPlainSight.Entity;
using JustActNatural.Networking;
using UnityEngine;
using UnityEngine.AI;
using static Player.Build;

namespace Player
{
    /// <summary>The insides of the entity prefabs: players (hider, seeker), the crowd and pickups.</summary>
    public static class Entities
    {
        public static void Hider(GameObject root)
        {
            root.tag = "Player";
            var h = root.AddComponent<HiderEntity>();
            h.Fill();
        }

        public static void Seeker(GameObject root)
        {
            var s = root.AddComponent<SeekerEntity>();
            s.Fill();
        }

        public static void Npc(GameObject root, bool assassins)
        {
            root.tag = "NPC";
            root.AddComponent<NavMeshAgent>();
            NPCEntityController npc = assassins ? root.AddComponent<NPCAssassinsController>() : root.AddComponent<NPCEntityController>();
            npc.npcAgent = root.GetComponent<NavMeshAgent>();
            npc.Fill();
        }

        public static void Noble(GameObject root, bool king)
        {
            root.tag = "Noble";
            var n = root.AddComponent<NobleNPCBehavior>();
            n.isKing = king;
            n.Fill();
        }

        public static void Celebrity(GameObject root)
        {
            root.tag = "NPC";
            root.AddComponent<NavMeshAgent>();
            var c = root.AddComponent<CelebritySetup>();
            c.npcAgent = root.GetComponent<NavMeshAgent>();
            c.Fill();
        }

        public static void Item(GameObject root)
        {
            root.tag = "Item";
            root.AddComponent<ItemEntity>().Fill();
        }
    }
}
