/*
 * Builds the insides of the game's entity prefabs on a root object that already exists: the hider
 * and seeker players, crowd members, nobles, the celebrity and item pickups. Each builder adds the
 * entity's components and child objects, sets the fields it knows directly, then relies on
 * Build.Link to share objects it already made and Build.Fill to create children for every
 * reference still empty, so explicit assignments must come before Fill to survive. Parts that only
 * the owning player should run are handed to EntitySetup and EntityListener, and the behaviours
 * they switch on start disabled.
 */
using System.Collections.Generic;
using InPlainSight.Entity;
using JustActNatural.Networking;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>The insides of the entity prefabs: players (hider, seeker), the crowd and pickups.</summary>
    public static class Entities
    {
        /// <summary>Hats and shirts by the names of the stage's clothes (Scenes.Stage.Clothes), one shown at a time.</summary>
        static List<GameObject> Wear(string name, Transform parent, int count)
        {
            // All count copies start hidden and are named by index, e.g. "Hair0" to "Hair2" for a
            // count of 3.
            var list = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                list.Add(Go(name + i, parent, false));
            }
            return list;
        }

        static PlayerItemSelectMenu ItemMenu(Transform parent, PlayerItemAction.PlayerType type)
        {
            var menu = Add<PlayerItemSelectMenu>("ItemSelectMenu", parent, false);
            // Converted through int, so the two PlayerType enums must list the player types in the
            // same order.
            menu.myPlayerType = (PlayerItemSelectMenu.PlayerType)(int)type;
            menu.Set("descriptionText", Text("ItemDescriptionText", menu.transform));
            var options = new List<UIItemSelectOption>();
            // Eight hidden options named ItemOption1 to ItemOption8, each with a background, an
            // Animator and an item image.
            for (int i = 0; i < 8; i++)
            {
                var o = Add<UIItemSelectOption>("ItemOption" + (i + 1), menu.transform, false);
                o.background = o.gameObject.AddComponent<Image>();
                o.gameObject.AddComponent<Animator>();
                o.itemImage = Add<Image>("ItemImage", o.transform);
                options.Add(o);
            }
            // Set writes the field by name, walking base types, so its visibility does not matter.
            menu.Set("itemOptionDisplays", options);
            return menu;
        }

        /// <summary>The HUD's item slot: icon, cooldown and the use key.</summary>
        static void ItemDisplay(Transform parent, PlayerItemAction items)
        {
            // Builds the slot under the given parent, visible, and ties it to the player's item
            // action.
            var d = Add<UIItemDisplay>("ItemDisplay", parent);
            d.itemIcon = Add<Image>("ItemIcon", d.transform);
            d.cooldownBar = Add<Image>("ItemCooldownBar", d.transform);
            d.itemActionKeyDisplay = Text("ItemActionKeyDisplay", d.transform);
            d.itemIconAnimator = d.gameObject.AddComponent<Animator>();
            d.playerItemAction = items;
        }

        static (Camera Camera, PostProcessVolume Volume) PlayerCamera(Transform parent)
        {
            var camera = Add<Camera>("PlayerCamera", parent);
            var volume = camera.gameObject.AddComponent<PostProcessVolume>();
            // The volume gets its profile from Scenes.Stage.Profile; the camera and volume are
            // returned together for the player's item and effect fields.
            volume.profile = Scenes.Stage.Profile();
            return (camera, volume);
        }

        static T Action<T>(string name, Transform parent, object[] links, float reach = 0) where T : Component
        {
            // Link runs before Fill: shared objects from links take the fields they fit, and Fill
            // then makes children only for what is still empty. The action object starts hidden.
            var action = Add<T>(name, parent, false).Link(links).Fill();
            if (reach > 0)
            {
                // The action's own trigger meets the mode's pickups, nobles and jail; raycasts pass it.
                action.gameObject.layer = 2;
                // The trigger radius is the reach, in the object's local units; reach 0 adds no
                // trigger.
                var sphere = action.gameObject.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = reach;
            }
            return action;
        }

        public static void Hider(GameObject root)
        {
            root.tag = "Player";
            root.layer = 9;
            var t = root.transform;
            var h = root.AddComponent<HiderEntity>();
            var cc = root.AddComponent<CharacterController>();
            var move = root.AddComponent<PlayerMovementController>();
            var anim = root.AddComponent<NetworkHideSeekAnimator>();
            anim.myAnimator = root.AddComponent<Animator>();
            var effects = root.AddComponent<PlayerEffectsManager>();
            var items = root.AddComponent<PlayerItemAction>();
            var setup = root.AddComponent<EntitySetup>();
            // EntitySetup and EntityListener are added disabled; their lists are filled at the end
            // of this method.
            setup.enabled = false;
            var listener = root.AddComponent<EntityListener>();
            listener.enabled = false;

            // Input and the camera rig are hidden children, later listed as owner-only objects.
            var input = Add<InputManager>("InputManager", t, false);
            var rig = Add<PlayerCameraController>("CameraRig", t, false);
            var pivot = Go("CameraPivot", rig.transform);
            var (camera, volume) = PlayerCamera(pivot.transform);
            // The camera sits 1.5 up and 4 behind the pivot, a third-person view.
            camera.transform.localPosition = new Vector3(0, 1.5f, -4);
            rig.playerCamera = camera;
            rig.playerInputManager = input;
            rig.cameraRig = rig.transform;
            rig.cameraPivot = pivot.transform;
            rig.MinPitchAngle = -30;
            rig.MaxPitchAngle = 60;

            move.playerInputManager = input;
            move.playerCameraController = rig;
            move.playerCC = cc;
            move.playerCamera = camera.transform;
            move.networkPlayerAnim = anim;
            move.playerRotation = 10;
            move.playerAcceleration = 20;
            move.playerDecceleration = 20;
            move.playerMaxHorizontalSpeed = 2.7f;
            // The movement controller knows its own rig through cameraPrefab; Commands.Aim uses
            // this to skip the local player when picking a target.
            move.cameraPrefab = rig.gameObject;

            effects.volume = volume;
            effects.cloudBurstPS = Prefabs.Blank("CloudBurstPS");
            items.myPlayerType = PlayerItemAction.PlayerType.Hider;
            items.cameraVol = volume;
            items.playerEffectsManager = effects;
            items.sniperVisionProf = Scenes.Stage.Profile();
            // Set reaches these fields by name; each chained call returns items again.
            items.Set("_playerCam", camera).Set("_cameraRig", rig.gameObject);
            items.Set("_IcicleObject", Prefabs.Icicle());
            items.boobyTrap = Prefabs.BoobyTrap();

            h.playerSetup = setup;
            h.cameraController = rig.gameObject;
            h.cameraVol = volume;
            h.hitProf = Scenes.Stage.Profile();
            h.playerModelCharController = cc;
            h.networkPlayerAnim = anim.myAnimator;
            h.playerModel = Go("PlayerModel", t);
            h.humanBase = Go("HumanBase", h.playerModel.transform);
            // One hair and one shirt object per stage clothes entry, all starting hidden.
            h.playerHairs = Wear("Hair", h.playerModel.transform, Scenes.Stage.ClothesCount);
            h.playerShirts = Wear("Shirt", h.playerModel.transform, Scenes.Stage.ClothesCount);
            h.playerMouths = Prefabs.Mouths(h.playerModel.transform);
            h.itemSelectMenu = ItemMenu(t, PlayerItemAction.PlayerType.Hider);
            h.statusIcon = Go("StatusIcon", t, false);
            var info = Add<UIPointInfoDisplay>("PointsDescriptionDisplay", t, false);
            info.textDisplay = Text("PointsDescriptionText", info.transform);
            h.pointsDescriptionDisplay = info.gameObject;
            h.hiderPlayerInfoDisplay = Go("HiderPlayerInfoDisplay", t, false);
            Add<TMPro.TextMeshPro>("HiderNameTag", h.hiderPlayerInfoDisplay.transform);
            h.actionPrompt = Text("ActionPrompt", t).gameObject;
            h.actionPrompt.SetActive(false);
            // Ten hidden shot icons under the hider HUD canvas; the same array is offered to the
            // actions as shotIcons.
            var icons = new Image[10];
            var hud = Go("HiderHud", t, false);
            hud.AddComponent<Canvas>();
            ItemDisplay(hud.transform, items);
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Add<Image>("ShotIcon" + i, hud.transform, false);
            }
            var prompt = Text("ActionPromptText", hud.transform);
            prompt.gameObject.SetActive(false);
            var fruit = Add<UIScavengersHiderFruitCollected>("FruitCollectedDisplay", hud.transform).Fill();
            foreach (var icon in fruit.GetComponentsInChildren<Image>(true))
            {
                icon.gameObject.AddComponent<Animator>();
            }
            // The hit box is the player's own (its trigger reads the HiderEntity beside it); the
            // weapon swings in front of the body.
            h.scavHitDetector = root.AddComponent<ScavengersHitBehavior>();
            var weapon = Go("MeleeWeapon", t, false);
            weapon.transform.localPosition = new Vector3(0, 0, 1);
            weapon.tag = "MeleeWeapon";
            var weaponCollider = weapon.AddComponent<BoxCollider>();
            // The weapon's trigger box is 1 wide, 2 tall and 1.5 deep, one unit in front of the
            // body.
            weaponCollider.size = new Vector3(1, 2, 1.5f);
            weaponCollider.isTrigger = true;
            var gun = Go("SheriffGun", t, false);
            gun.AddComponent<Animator>();
            var respawn = Go("RespawnTimerDisplay", hud.transform, false);
            var countdown = Text("RespawnCountdownText", respawn.transform);
            // One list offered to every mode action: typed entries fill any empty field of their
            // type, while GameObjects, Transforms and values meant for a single field come as
            // named pairs, since Link never assigns a GameObject or Transform by type alone.
            object[] links =
            {
                fruit, h.scavHitDetector, weaponCollider, ("meleeWeapon", (object)weapon), ("gun", gun),
                move, input, camera, volume, rig, root.GetComponent<Photon.Bolt.BoltEntity>(), items, anim.myAnimator, prompt,
                ("cameraRig", (object)rig.gameObject), ("parentPosition", t), ("shotIcons", icons), ("deadProf", Scenes.Stage.Profile()),
                ("invisibleProf", Scenes.Stage.Profile()), ("playerAnim", anim.myAnimator), ("graphics", h.playerModel), ("parentHolder", root),
                ("respawnTimerDisplay", respawn), ("respawnCountdownText", countdown),
            };
            // Actions given a reach of 1 also get a trigger sphere; DeathRace and Bread are built
            // without one.
            h.diamondGrabAction = Action<HiderDiamondGrabAction>("DiamondGrabAction", t, links, 1);
            h.assassinModeAction = Action<HiderAssassinsAction>("AssassinsAction", t, links, 1);
            h.deathRaceModeAction = Action<HiderDeathRaceAction>("DeathRaceAction", t, links);
            h.killTheKingAction = Action<HiderKillTheKingAction>("KillTheKingAction", t, links, 1);
            ((Image)h.killTheKingAction.Get("_stabKnifeIcon")).gameObject.AddComponent<Animator>();
            h.scavengersAction = Action<HiderScavengersAction>("ScavengersAction", t, links, 1);
            h.headHuntersAction = Action<HiderHeadHunters>("HeadHuntersAction", t, links, 1);
            h.headHuntersAction.sheriffUI.SetActive(false);
            // The head hunter's shotIcons, linked to the ten HUD icons above, are replaced by two
            // icons under its own sheriff UI.
            var sheriffUi = h.headHuntersAction.sheriffUI.transform;
            h.headHuntersAction.shotIcons = new[] { Add<Image>("SheriffShotIcon0", sheriffUi), Add<Image>("SheriffShotIcon1", sheriffUi) };
            // These icons are made by Add rather than Fill, so their Animator is added here.
            foreach (var icon in h.headHuntersAction.shotIcons)
            {
                icon.gameObject.AddComponent<Animator>();
            }
            h.gooseAction = Action<GooseAttack>("GooseAction", t, links, 1);
            // The goose's points display is a prefab whose root carries a filled
            // CustomPointsTextDisplay.
            h.gooseAction.Set("_pointsGainedDisplay", Prefabs.Get("GoosePointsText", r => r.AddComponent<CustomPointsTextDisplay>().Fill()));
            h.breadAction = Action<BreadAction>("BreadAction", t, links);
            h.vampireAction = Action<HiderVampireAction>("VampireAction", t, links, 1);
            // MaxHealth is set after Link and Fill, which leave number fields alone.
            h.vampireAction.MaxHealth = 1;
            // A bread player is bitten through this box (a goose's trigger looks for the tag).
            h.breadAction.gameObject.tag = "Bread";
            // The crust box keeps the default collider size and is a trigger, with a MeshRenderer
            // beside it.
            var crust = h.breadAction.gameObject.AddComponent<BoxCollider>();
            crust.isTrigger = true;
            h.breadAction.gameObject.AddComponent<MeshRenderer>();
            // The body a goose bites, on every copy of the player (the action is only the owner's);
            // raycasts pass it.
            var body = Go("BreadBody", t);
            body.tag = "Bread";
            body.layer = 2;
            var bodyBox = body.AddComponent<BoxCollider>();
            bodyBox.size = new Vector3(1, 2, 1);
            bodyBox.isTrigger = true;
            body.AddComponent<MeshRenderer>();
            // The hider also keeps its head hunter action in its _localHeadHunter field.
            h.Set("_localHeadHunter", h.headHuntersAction);
            items.hiderAssassinAction = h.assassinModeAction;
            h.outline = root.AddComponent<Outline>();
            // The hider's own Fill comes after every field set above, so it only supplies what is
            // left empty.
            h.Fill();

            // Objects and behaviours only the owning player's copy should have: input, camera rig
            // and HUD, plus movement and items.
            setup.localGameObjects = new[] { input.gameObject, rig.gameObject, hud };
            setup.localBehaviours = new Behaviour[] { move, items };
            listener.behavioursToToggle = new Behaviour[] { move, items };
            // An empty array, not null, so no objects are turned off.
            listener.objectsToTurnOff = new GameObject[0];
            // Fill after the direct wiring, so only untouched references get new children.
            items.Fill();
            move.Fill();
            effects.Fill();
            // Only the owner's copy moves and uses items: EntityListener turns them on at the round's start.
            move.enabled = false;
            items.enabled = false;
        }

        /// <summary>
        /// Built like the hider, without its tag and layer: camera rig, skins, shooting and ammo,
        /// items and a HUD, with owner-only parts disabled.
        /// </summary>
        public static void Seeker(GameObject root)
        {
            var t = root.transform;
            var s = root.AddComponent<SeekerEntity>();
            var move = root.AddComponent<WatcherMovementController>();
            var shoot = root.AddComponent<WatcherShootingController>();
            var items = root.AddComponent<PlayerItemAction>();
            var setup = root.AddComponent<EntitySetup>();
            setup.enabled = false;
            var listener = root.AddComponent<EntityListener>();
            listener.enabled = false;
            var input = Add<InputManager>("InputManager", t, false);
            // The seeker's rig is a plain hidden object with the camera 2 units above it.
            var rig = Go("SeekerCameraRig", t, false);
            var (camera, volume) = PlayerCamera(rig.transform);
            camera.transform.localPosition = new Vector3(0, 2, 0);

            s.playerSetup = setup;
            s.cameraPPVolume = volume;
            s.itemSelectMenu = ItemMenu(t, PlayerItemAction.PlayerType.Seeker);
            s.seekerSkins = new List<GameObject>();
            // One skin per Scenes.Customise.SeekerSkins, each hidden with its rotation object, aim
            // beam and Animator, and an id of "Seeker" plus its index.
            for (int i = 0; i < Scenes.Customise.SeekerSkins; i++)
            {
                var skin = Add<SeekerSkin>("SeekerSkin" + i, t, false);
                skin.rotationObject = Go("SeekerRotation", skin.transform);
                skin.aimBeam = Go("SeekerAimBeam", skin.rotationObject.transform);
                skin.myAnim = skin.gameObject.AddComponent<Animator>();
                skin.SeekerID = "Seeker" + i;
                s.seekerSkins.Add(skin.gameObject);
            }
            // The first skin is the default, so at least one skin must exist or the index throws.
            s.rotatingGraphics = s.seekerSkins[0].GetComponent<SeekerSkin>().rotationObject;
            s.skin = s.seekerSkins[0];
            s.aimBeam = Go("AimBeam", t, false);
            // The head hunters behaviour starts disabled, with its item action and a hidden sniper
            // vision UI.
            s.headHuntersBehavior = root.AddComponent<WatcherHeadHuntersBehavior>();
            s.headHuntersBehavior.enabled = false;
            s.headHuntersBehavior.myItemAction = items;
            s.headHuntersBehavior.additionalItemUI = Go("SniperVisionUI", t, false);
            s.headHuntersBehavior.Fill();
            // Fill runs after the skins, aim beam and head hunter fields are set, so they are
            // kept.
            s.Fill();

            move.playerInputManager = input;
            move.shootingController = shoot;
            move.graphics = s.skin;
            move.movementAudioSource = root.AddComponent<AudioSource>();
            move.Fill();

            shoot.playerCam = camera;
            shoot.entity = s;
            shoot.sniperBody = s.rotatingGraphics.transform;
            var ammo = Add<WatcherAmmoManager>("AmmoManager", t, false);
            // Ammo holds 5 with recharge rate 3; twelve ammo icons are made, each hidden with an
            // Animator.
            ammo.maxAmmo = 5;
            ammo.rechargeRate = 3;
            ammo.shotIcons = new Image[12];
            for (int i = 0; i < ammo.shotIcons.Length; i++)
            {
                ammo.shotIcons[i] = Add<Image>("AmmoIcon" + i, ammo.transform, false);
                ammo.shotIcons[i].gameObject.AddComponent<Animator>();
            }
            ammo.ammoAnimator = ammo.gameObject.AddComponent<Animator>();
            shoot.ammoManager = ammo;
            shoot.animator = root.AddComponent<Animator>();
            // The aim beam's line is drawn by a LineRenderer on the seeker's AimBeam object.
            shoot.Set("aimBeam", s.aimBeam.AddComponent<LineRenderer>());
            // The zoom prompt and overlay hang under the rig, so they can only be active in the
            // hierarchy while the rig is.
            shoot.needToZoomDisplay = Go("NeedToZoomDisplay", rig.transform, false);
            shoot.needToZoomDisplay.AddComponent<Animator>();
            Text("NeedToZoomText", shoot.needToZoomDisplay.transform, "Zoom in to shoot");
            shoot.zoomOverlay = Go("ZoomOverlay", rig.transform, false);
            shoot.Fill();
            // Only the owner's copy moves and shoots: EntitySetup and EntityListener turn them on.
            move.enabled = false;
            shoot.enabled = false;

            items.myPlayerType = PlayerItemAction.PlayerType.Seeker;
            items.cameraVol = volume;
            items.sniperVisionProf = Scenes.Stage.Profile();
            items.Set("_playerCam", camera).Set("_cameraRig", rig);
            var effects = root.AddComponent<PlayerEffectsManager>();
            effects.volume = volume;
            // Fill returns its component, so the effects manager is filled and assigned in one
            // step.
            items.playerEffectsManager = effects.Fill();
            items.boobyTrap = Prefabs.BoobyTrap();
            items.frostyBoyItem = Prefabs.FrostyBoy();
            items.Set("_IcicleObject", Prefabs.Icicle());
            items.Fill();

            var hud = Go("SeekerHud", t, false);
            hud.AddComponent<Canvas>();
            ItemDisplay(hud.transform, items);
            // The ammo manager joins the owner-only objects, and shooting joins the owner-only
            // behaviours.
            setup.localGameObjects = new[] { input.gameObject, rig, ammo.gameObject, hud };
            setup.localBehaviours = new Behaviour[] { move, shoot, items };
            listener.behavioursToToggle = new Behaviour[] { move, shoot, items };
            items.enabled = false;
            listener.objectsToTurnOff = new GameObject[0];
        }

        /// <summary>
        /// A walking crowd member: tagged NPC, agent speed 1.5, with the assassins variant of the
        /// controller when asked.
        /// </summary>
        public static void Npc(GameObject root, bool assassins)
        {
            root.tag = "NPC";
            var agent = root.AddComponent<NavMeshAgent>();
            agent.speed = 1.5f;
            NPCEntityController npc = assassins ? root.AddComponent<NPCAssassinsController>() : root.AddComponent<NPCEntityController>();
            Crowd(npc, agent);
        }

        /// <summary>
        /// Shared body for crowd members, nobles and the celebrity: layer 8, animator, outline, a
        /// visual body with hair and shirt choices, and a hit detector.
        /// </summary>
        static void Crowd(NPCEntityController npc, NavMeshAgent agent)
        {
            var t = npc.transform;
            npc.gameObject.layer = 8;
            npc.npcAgent = agent;
            npc.npcAnimator = npc.gameObject.AddComponent<Animator>();
            npc.npcOutline = npc.gameObject.AddComponent<Outline>();
            npc.visualBody = Go("VisualBody", t);
            var hair = Go("HairTypes", npc.visualBody.transform).transform;
            var shirts = Go("ShirtTypes", npc.visualBody.transform).transform;
            // The controller takes the clothes as transforms, converted from the hidden objects
            // Wear makes.
            npc.playerHairTypes = Wear("Hair", hair, Scenes.Stage.ClothesCount).ConvertAll(g => g.transform);
            npc.playerShirtTypes = Wear("Shirt", shirts, Scenes.Stage.ClothesCount).ConvertAll(g => g.transform);
            npc.scavHitBehavior = npc.gameObject.AddComponent<ScavengersHitBehavior>();
            // Pause fields are set by name to 1 and 4 before Fill, which leaves number fields
            // alone.
            npc.Set("pauseTimeMin", 1f).Set("pauseTimemax", 4f);
            npc.Fill();
            // A solid box collider of default size goes on last.
            var box = npc.gameObject.AddComponent<BoxCollider>();
        }

        public static void Noble(GameObject root, bool king)
        {
            root.tag = "Noble";
            var agent = root.AddComponent<NavMeshAgent>();
            var n = root.AddComponent<NobleNPCBehavior>();
            n.isKing = king;
            // Health 5 for a king, 3 otherwise; the health number shows on a world-space text.
            n.health = king ? 5 : 3;
            n.hpNumberDisplay = Add<TMPro.TextMeshPro>("HpNumberDisplay", root.transform);
            n.Fill();
            // The noble also gets the crowd controller and body, driven by the same agent added
            // above.
            Crowd(root.AddComponent<NPCEntityController>(), agent);
            // A trigger capsule on the root, added after the crowd's box collider.
            root.AddComponent<CapsuleCollider>().isTrigger = true;
        }

        public static void Celebrity(GameObject root)
        {
            root.tag = "NPC";
            var agent = root.AddComponent<NavMeshAgent>();
            var c = root.AddComponent<CelebritySetup>();
            c.rings = new List<GameObject>();
            // Inner ring: radius 2, 2 points per second; outer ring: radius 4, 1 point per second.
            // Both start hidden.
            foreach (var (name, radius, outer) in new[] { ("InnerRing", 2f, false), ("OuterRing", 4f, true) })
            {
                var ring = Go(name, root.transform, false);
                var area = ring.AddComponent<SphereCollider>();
                area.radius = radius;
                area.isTrigger = true;
                ring.AddComponent<CelebrityRingController>().Set("_pointsPerSecond", outer ? 1 : 2).Set("_isOuterRing", outer).Fill();
                c.rings.Add(ring);
            }
            // Two fixed celebrities and the manager's five random skins.
            c.celebs = Wear("Celeb", root.transform, 7);
            // CelebritySetup is passed to Crowd as the crowd controller, so it gets the same body.
            Crowd(c, agent);
        }

        public static void Item(GameObject root)
        {
            root.tag = "Item";
            var item = root.AddComponent<ItemEntity>();
            item.itemsList = new List<GameObject>();
            // One hidden child per kind of pickup, in this fixed order in itemsList.
            foreach (var name in new[] { "Diamond", "Coin", "SheriffHat", "Bread", "Blood" })
            {
                item.itemsList.Add(Go(name, root.transform, false));
            }
            item.beam = Go("Beam", root.transform, false);
            item.Fill();
            // The pickup trigger is a sphere of radius 0.75.
            var box = root.AddComponent<SphereCollider>();
            box.isTrigger = true;
            box.radius = 0.75f;
        }
    }
}
