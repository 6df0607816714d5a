/*
 * Builds the networked entity prefabs in code and registers each with BoltNetwork under its
 * BoltPrefabs id. MakeEntities calls Entity once per prefab. Entity passes a build callback to
 * Get, which attaches a BoltEntity before the type-specific parts. The builders create child
 * objects through the Build helpers and set private fields by name through Set and Get. Outfits
 * and Mouths are public, so other avatar builders can create the same holders.
 */
using System.Collections.Generic;
using InPlainSight.Entity;
using JustActNatural.Networking;
using JustActNatural.Networking.Lobby;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>The entity prefabs (BoltPrefabs), registered with the Bolt replacement.</summary>
    public static partial class Prefabs
    {
        /// <summary>
        /// The BoltEntity is added before build runs, so every builder works on a root that already
        /// carries it.
        /// </summary>
        static void Entity(PrefabId id, string name, System.Action<GameObject> build, bool persistent = false)
        {
            var prefab = Get(name, root =>
            {
                root.AddComponent<BoltEntity>();
                build(root);
            });
            BoltNetwork.RegisterPrefab(id, prefab, persistent);
        }

        static void MakeEntities()
        {
            // Only the player entity is registered as persistent.
            Entity(BoltPrefabs.P_Entity_Player, "P_Entity_Player", root => root.AddComponent<PlayerEntityController>(), true);
            Entity(BoltPrefabs.UI_LobbyEntity, "UI_LobbyEntity", LobbyEntity);
            Entity(BoltPrefabs.P_Entity_LobbyDummy, "P_Entity_LobbyDummy", LobbyDummy);
            Entity(BoltPrefabs.P_Entity_Player_Hider, "P_Entity_Player_Hider", Entities.Hider);
            Entity(BoltPrefabs.P_Entity_Player_Seeker, "P_Entity_Player_Seeker", Entities.Seeker);
            // The same Npc and Noble builders make two prefabs each, told apart by the bool
            // argument.
            Entity(BoltPrefabs.P_Entity_NPC, "P_Entity_NPC", root => Entities.Npc(root, false));
            Entity(BoltPrefabs.P_Entity_NPC_Assassins, "P_Entity_NPC_Assassins", root => Entities.Npc(root, true));
            Entity(BoltPrefabs.P_Entity_Noble, "P_Entity_Noble", root => Entities.Noble(root, false));
            Entity(BoltPrefabs.P_Entity_King, "P_Entity_King", root => Entities.Noble(root, true));
            Entity(BoltPrefabs.P_Entity_Celebrity, "P_Entity_Celebrity", Entities.Celebrity);
            Entity(BoltPrefabs.P_Entity_Item, "P_Entity_Item", Entities.Item);
        }

        /// <summary>A lobby roster row.</summary>
        static void LobbyEntity(GameObject root)
        {
            var e = root.AddComponent<PlayerLobbyEntity>();
            e.playerName = Text("PlayerName", root.transform);
            e.playerIcon = Add<Image>("PlayerIcon", root.transform);
            e.crownIcon = Add<Image>("CrownIcon", root.transform);
            e.background = root.AddComponent<Image>();
            e.kickButton = Button("KickButton", root.transform, "KICK");
            // Starts hidden.
            e.kickButton.gameObject.SetActive(false);
            // The ready icon is stored through Set into a field reached by name. Its label is then
            // parented by reading that same field back with Get, so it ends up under the stored
            // object.
            e.Set("_readyIcon", Go("ReadyIcon", root.transform, false));
            Text("ReadyIconText", ((GameObject)e.Get("_readyIcon")).transform, "READY");
            e.Set("_profileButtonClick", Button("ProfileButton", root.transform));
            root.AddComponent<NetworkLobbyAnimator>().myAnimator = root.AddComponent<Animator>();
        }

        /// <summary>Hat and shirt models under two holders, as the avatar's rig carries them.</summary>
        public static (Transform Hair, Transform Shirts) Outfits(Transform parent, int hats = Scenes.Customise.Hats, int shirts = Scenes.Customise.Shirts)
        {
            // Each holder gets one inactive child per model, named with a zero-based index, for
            // example Hat0 to Hat(hats-1), and each child carries a ClothesItem.
            var hair = Go("HairHolder", parent).transform;
            for (int i = 0; i < hats; i++)
            {
                Go("Hat" + i, hair, false).AddComponent<ClothesItem>();
            }
            var shirt = Go("ShirtHolder", parent).transform;
            for (int i = 0; i < shirts; i++)
            {
                Go("Shirt" + i, shirt, false).AddComponent<ClothesItem>();
            }
            return (hair, shirt);
        }

        public static List<GameObject> Mouths(Transform parent)
        {
            var list = new List<GameObject>();
            // Always four mouths, Mouth0 to Mouth3, all created inactive.
            for (int i = 0; i < 4; i++)
            {
                list.Add(Go("Mouth" + i, parent, false));
            }
            return list;
        }

        /// <summary>The walking avatar in the lobby.</summary>
        static void LobbyDummy(GameObject root)
        {
            var d = root.AddComponent<LobbyDummyController>();
            d.Set("_controller", root.AddComponent<CharacterController>());
            var (hair, shirts) = Outfits(root.transform);
            d.hairHolderParent = hair;
            d.shirtHolderParent = shirts;
            d.Set("_playerMouths", Mouths(root.transform));
            // Three crowns, all created inactive.
            d.Set("crowns", new List<GameObject> { Go("Crown1", root.transform, false), Go("Crown2", root.transform, false), Go("Crown3", root.transform, false) });
            d.playerInputManager = Add<InputManager>("InputManager", root.transform, false);
            var animator = root.AddComponent<NetworkLobbyAnimator>();
            animator.myAnimator = root.AddComponent<Animator>();
            d.networkPlayerAnim = animator;
            d.walkingPS = Add<ParticleSystem>("WalkingPS", root.transform);
            // Set returns its target, so the two speed fields can be set in one chain.
            d.Set("_playerSpeed", 4f).Set("_rotateSpeed", 10f);
        }
    }
}
