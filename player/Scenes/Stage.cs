/*
 * Builds a stage scene out of plain GameObjects and components at fixed positions around the
 * origin. Build is the entry point. It sets the walkable area and the floor, then picks one
 * manager builder by the mode suffix, with Diamond Grab as the fallback. It applies the settings
 * every mode shares and calls Fill on the manager, then adds the intro camera, the spectator and
 * any stage-specific features. The hair and shirt lists are created on the first Manager call and
 * shared by every manager built after it in the same run.
 */
using System.Collections.Generic;
using System.Linq;
using JustActNatural.Core;
using SCPE;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityEngine.Video;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>Stage scenes: the floor, the stage manager of the mode, spawn points and the mode's objects.</summary>
    public static partial class Stage
    {
        /// <summary>
        /// Number of items made for each clothes list, hair and shirts alike, so the items are
        /// numbered 0 to 11.
        /// </summary>
        public const int ClothesCount = 12;
        /// <summary>
        /// Cached hair list. It is null until the first Manager call, then the same list reference
        /// is handed to every later manager, so all managers share one set of ClothesItem objects.
        /// </summary>
        static List<ClothesItem> _hair;
        /// <summary>
        /// Cached shirt list, built and shared the same way. Goose gives its own manager a shorter
        /// copy and leaves this list at 12 items.
        /// </summary>
        static List<ClothesItem> _shirts;

        /// <summary>
        /// Creates a holder object named after the list and count children under it, each with a
        /// ClothesItem. For example, Clothes("Hair", 12) makes Hair0 to Hair11 under Hair. The list
        /// keeps the components in index order, so item i is the child named name + i.
        /// </summary>
        static List<ClothesItem> Clothes(string name, int count)
        {
            var holder = Go(name);
            var list = new List<ClothesItem>();
            for (int i = 0; i < count; i++)
            {
                list.Add(Go(name + i, holder.transform).AddComponent<ClothesItem>());
            }
            // Runs only after the loop, so the holder already has all its children when
            // EngineLoop.MakePrefab receives it.
            EngineLoop.MakePrefab(holder);
            return list;
        }

        /// <summary>
        /// Each call makes a new profile holding a Blur and a ColorGrading setting. Manager calls
        /// it once per manager, so no two managers get the same profile object.
        /// </summary>
        public static PostProcessProfile Profile()
        {
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.settings.Add(ScriptableObject.CreateInstance<Blur>());
            profile.settings.Add(ScriptableObject.CreateInstance<ColorGrading>());
            return profile;
        }

        /// <summary>A stage manager (or the mode's subclass) with the stage's items, clothes and profile.</summary>
        public static T Manager<T>(string name, GameModeData mode, int npcs) where T : StageManager
        {
            // The clothes lists are made on the first manager only; ??= keeps later calls from
            // building a second set of holders and items.
            _hair ??= Clothes("Hair", ClothesCount);
            _shirts ??= Clothes("Shirt", ClothesCount);
            // Every builder passes "StageManager", so the object has that name whatever the mode.
            // T lets a mode's subclass be added directly, and the caller sets its extra fields
            // before Build calls Fill.
            var m = Add<T>(name);
            m.gameMode = mode;
            m.stageProfile = Profile();
            m.totalNPCs = npcs;
            // The item lists come from GameAssets and are not built here, so every mode gets the
            // same hider and seeker items.
            m.hiderItems = GameAssets.HiderItems;
            m.seekerItems = GameAssets.SeekerItems;
            m.stageHair = _hair;
            m.stageShirts = _shirts;
            return m;
        }

        /// <summary>
        /// Shorthand for a plain StageManager; Build itself only uses the generic form.
        /// </summary>
        public static StageManager Manager(string name, GameModeData mode, int npcs)
        {
            return Manager<StageManager>(name, mode, npcs);
        }

        /// <summary>The ground: a box collider the size of the walkable area.</summary>
        public static GameObject Floor(Vector3 center, Vector3 size)
        {
            // The box is centred on the object's position. Build's floor sits at y = -0.5 with
            // height 1, so its top face is at y = 0 (-0.5 + 1/2).
            var floor = Go("Floor", center);
            var box = floor.AddComponent<BoxCollider>();
            box.size = size;
            return floor;
        }
    
        /// <summary>Builds a stage scene for one mode suffix: the floor, the mode's manager and objects, the intro camera and the spectator.</summary>
        public static void Build(string stage, string suffix)
        {
            // The walkable area is a 40 x 2 x 40 box around the origin, so x and z run from -20 to
            // 20. The floor is 60 x 60 (-30 to 30), so it reaches 10 units past the walkable edge
            // on every side.
            var area = new Bounds(Vector3.zero, new Vector3(40, 2, 40));
            NavMesh.SetWalkableArea(area);
            Floor(new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));

            // Each suffix selects one manager builder, and any suffix not listed builds Diamond
            // Grab. Assassins and Vampire need no objects beyond the manager, so they are built
            // inline. Every mode uses 20 NPCs.
            StageManager m = suffix switch
            {
                "_DR" => DeathRace(),
                "_KK" => KillTheKing(),
                "_AS" => Manager<AssassinsManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.ASSASSINS), 20),
                "_CC" => CloutChasers(),
                "_SC" => Scavengers(),
                "_HH" => HeadHunters(),
                "_BVG" => Goose(),
                "_VMP" => Manager<VampireManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.VAMPIRE), 20),
                _ => DiamondGrab(),
            };
            // These values are set after the mode's builder for every mode; no builder touches
            // these fields, so nothing mode-specific is overwritten.
            m.spawnDistanceRange = 18;
            m.npcMovementRange = 10;
            m.seekerRotationPoint = Go("SeekerRotationPoint", Vector3.zero).transform;
            m.seekerRotationDistance = 30;
            // A trigger box of 70 x 20 x 70 at the origin, so x and z run from -35 to 35. That is
            // 5 units past the floor's edge at 30.
            var bounds = Go("SeekerMovementBounds", Vector3.zero).AddComponent<BoxCollider>();
            bounds.size = new Vector3(70, 20, 70);
            bounds.isTrigger = true;
            m.seekerMovementBounds = bounds;
            // Fill runs only once every field is assigned, both the mode-specific ones and the
            // shared ones above.
            m.Fill();

            // Intro reads m.gameMode.gameModeName for its title text, so it has to come after the
            // manager is built.
            Intro(m);
            Spectator();
            Features(stage);
        }

        /// <summary>What a stage has of its own: the space ship's laser console, the city's smoke.</summary>
        static void Features(string stage)
        {
            // Stage names are compared exactly; any other stage gets no extra objects.
            if (stage == "U_SpaceShip")
            {
                // The console is a 2 x 2 x 2 trigger at z = -18, two units inside the walkable
                // edge at -20. The SpaceshipBehaviour goes on that same object, so ship.transform
                // is the console's transform and BlindedScreen becomes the console's child.
                var console = Trigger("LaserButton", new Vector3(0, 1, -18), new Vector3(2, 2, 2));
                var ship = console.AddComponent<SpaceshipBehaviour>();
                ship.laserButton = console;
                ship.laser = Go("Laser", new Vector3(0, 5, 0));
                ship.laser.AddComponent<Animator>();
                ship.laserBeam = Go("LaserBeam", ship.laser.transform, false);
                ship.blindedScreen = Go("BlindedScreen", ship.transform, false);
                ship.buttonInteractionArrow = Go("ButtonInteractionArrow", console.transform);
                ship.Fill();
            }
            if (stage == "U_SushiCity")
            {
                // Both particle systems are made as children of the object that carries the
                // SushiCityBehavior.
                var city = Go("SushiCity").AddComponent<SushiCityBehavior>();
                city.smokePS = Add<ParticleSystem>("Smoke", city.transform);
                city.secondSmokePS = Add<ParticleSystem>("SecondSmoke", city.transform);
            }
        }

        /// <summary>
        /// Builds the opening camera and its canvas. The start and end points are both at height 15
        /// and 20 units behind the origin, and they sit 40 units apart along x. Three description
        /// slots each get a text, an icon and a video player. Nine animation objects go into a new
        /// list, and Fill runs last.
        /// </summary>
        static void Intro(StageManager m)
        {
            // The camera is made with no parent, so it is not a child of the StageCameraManager
            // object.
            var cam = Add<Camera>("IntroCamera", null);
            var intro = Go("StageCameraManager").AddComponent<StageCameraManager>();
            intro.myCam = cam;
            intro.cameraStartPoint = Go("CameraStartPoint", new Vector3(-20, 15, -20)).transform;
            intro.cameraEndPoint = Go("CameraEndPoint", new Vector3(20, 15, -20)).transform;
            intro.openingCanvas = Go("OpeningCanvas", intro.transform);
            intro.openingCanvas.AddComponent<Canvas>();
            var c = intro.openingCanvas.transform;
            // Only the title is given text here, the mode's name; the round and description texts
            // get none.
            intro.titleText = Text("IntroTitleText", c, m.gameMode.gameModeName);
            intro.roundText = Text("IntroRoundText", c);
            intro.titleBackground = Add<Image>("IntroTitleBackground", c);
            intro.descriptionText = Text("IntroDescription1", c);
            intro.description2Text = Text("IntroDescription2", c);
            intro.description3Text = Text("IntroDescription3", c);
            intro.description1Icon = Add<Image>("IntroDescription1Icon", c);
            intro.description2Icon = Add<Image>("IntroDescription2Icon", c);
            intro.description3Icon = Add<Image>("IntroDescription3Icon", c);
            intro.description1Vid = Add<VideoPlayer>("IntroDescription1Video", c);
            intro.description2Vid = Add<VideoPlayer>("IntroDescription2Video", c);
            intro.description3Vid = Add<VideoPlayer>("IntroDescription3Video", c);
            intro.animations = new List<GameObject>();
            // Nine objects, IntroAnimation0 to IntroAnimation8, added in index order.
            for (int i = 0; i < 9; i++)
            {
                intro.animations.Add(Go("IntroAnimation" + i, intro.transform, false));
            }
            intro.Fill();
        }

        /// <summary>
        /// Builds the spectator controller. It has a canvas with a name display and a camera rig:
        /// the camera sits under a pivot, and the pivot sits under the rig. The rig's own transform
        /// doubles as its cameraRig, and pitch is limited to -30 and 60.
        /// </summary>
        static void Spectator()
        {
            var s = Go("SpectatorController").AddComponent<SpectatorController>();
            s.canvas = Go("SpectatorCanvas", s.transform, false);
            s.canvas.AddComponent<Canvas>();
            s.spectatorUI = Go("SpectatorUI", s.canvas.transform);
            s.playerNameDisplay = Text("SpectatingPlayerName", s.spectatorUI.transform);
            var rig = Add<InPlainSight.Entity.PlayerCameraController>("SpectatorCameraRig", s.transform, false);
            var pivot = Go("SpectatorCameraPivot", rig.transform);
            rig.playerCamera = Add<Camera>("SpectatorCamera", pivot.transform);
            rig.playerInputManager = Add<InPlainSight.Entity.InputManager>("SpectatorInput", rig.transform, false);
            rig.cameraRig = rig.transform;
            rig.cameraPivot = pivot.transform;
            rig.MinPitchAngle = -30;
            rig.MaxPitchAngle = 60;
            s.playerCameraController = rig;
            // Assigned through Set with a member name string rather than by direct field access.
            // Fill follows only after this and every other reference is in place.
            s.Set("UIgameManagerPrefab", Prefabs.UIGameManager());
            s.Fill();
        }

        /// <summary>
        /// Makes a box trigger at a position with an optional tag; with a null tag the object keeps
        /// its default tag. Unity throws when a tag that is not defined in the project's tag list
        /// is assigned, so Jail, JailExit and Item have to exist there.
        /// </summary>
        static GameObject Trigger(string name, Vector3 position, Vector3 size, string tag = null)
        {
            var go = Go(name, position);
            if (tag != null)
            {
                go.tag = tag;
            }
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        /// <summary>
        /// Makes four zones at the corners (±10, 0, ±10), each with three spawners offset on x by
        /// i*2-2, that is -2, 0 and 2. The zone at (-10, 0, -10) gets spawners at x = -12, -10 and
        /// -8. That makes 12 spawners in all, stored flat in zone order. Each knows its zone,
        /// starts available and has a respawn delay of 5.
        /// </summary>
        static StageManager DiamondGrab()
        {
            var m = Manager<DiamondGrabManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.DIAMONDGRAB), 20);
            var zones = new List<GameObject>();
            var spawns = new List<ItemSpawner>();
            var corners = new[] { new Vector3(-10, 0, -10), new Vector3(10, 0, -10), new Vector3(-10, 0, 10), new Vector3(10, 0, 10) };
            for (int z = 0; z < corners.Length; z++)
            {
                var zone = Go("DiamondZone" + z, corners[z]);
                for (int i = 0; i < 3; i++)
                {
                    var spawn = Go("DiamondSpawn" + z + "_" + i, corners[z] + new Vector3(i * 2 - 2, 0, 0), zone.transform).AddComponent<ItemSpawner>();
                    spawn.myZone = zone;
                    spawn.respawnDelay = 5;
                    spawn.isAvailable = true;
                    spawns.Add(spawn);
                }
                zones.Add(zone);
            }
            m.diamondSpawnZones = zones.ToArray();
            m.diamondSpawns = spawns.ToArray();
            m.diamondSpawnDelay = 5;
            m.maxDiamonds = 3;
            return m;
        }

        /// <summary>
        /// The start line is at z = -15 and the finish trigger at z = 15, 30 units apart. The
        /// finish box is 40 wide, covering the walkable width from -20 to 20. It is not stored on
        /// the manager; it only carries a FinishLine component. NPC movement is biased along +z,
        /// the direction from start to finish.
        /// </summary>
        static StageManager DeathRace()
        {
            var m = Manager<DeathRaceManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.DEATHRACE), 20);
            m.startingLine = Go("StartingLine", new Vector3(0, 0, -15));
            Trigger("FinishLine", new Vector3(0, 1, 15), new Vector3(40, 2, 2)).AddComponent<FinishLine>();
            m.NPCmovementBias = new Vector3(0, 0, 1);
            return m;
        }

        /// <summary>
        /// The jail is a 4 x 2 x 4 trigger tagged Jail at (15, 1, 15), so it spans z 13 to 17. The
        /// JailExit trigger at z = 12 is 1 deep and spans 11.5 to 12.5, just outside the jail's
        /// near edge. Only the jail is stored on the manager; the exit is left in the scene as a
        /// tagged object.
        /// </summary>
        static StageManager KillTheKing()
        {
            var m = Manager<KillTheKingManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.KILLTHEKING), 20);
            m.numOfNobles = 3;
            m.jailSpawnLocation = Go("JailSpawnLocation", new Vector3(15, 0, 15)).transform;
            m.jailBounds = Trigger("Jail", new Vector3(15, 1, 15), new Vector3(4, 2, 4), "Jail");
            Trigger("JailExit", new Vector3(15, 1, 12), new Vector3(4, 2, 1), "JailExit");
            m.jailCageAnimator = Go("JailCage", new Vector3(15, 0, 15)).AddComponent<Animator>();
            var canvas = Go("KillTheKingCanvas");
            canvas.AddComponent<Canvas>();
            m.targetsHealthDisplays = new List<GameObject>();
            // Four health displays under one canvas, each given an Animator before its Fill runs.
            for (int i = 0; i < 4; i++)
            {
                var d = Add<UIKillTheKingHealthDisplay>("TargetHealthDisplay" + i, canvas.transform, false);
                d.gameObject.AddComponent<Animator>();
                d.Fill();
                m.targetsHealthDisplays.Add(d.gameObject);
            }
            // The NPC limit display holds the max and remaining count texts as its children.
            m.seekerNPClimitUIDisplay = Go("SeekerNPCLimitDisplay", canvas.transform, false);
            m.maxNPCsDisplay = Text("MaxNPCsDisplay", m.seekerNPClimitUIDisplay.transform);
            m.npcsLeftDisplay = Text("NPCsLeftDisplay", m.seekerNPClimitUIDisplay.transform);
            return m;
        }

        /// <summary>
        /// Four destinations in a row at z = 5, with x = i*8-12: -12, -4, 4 and 12.
        /// </summary>
        static StageManager CloutChasers()
        {
            var m = Manager<CloutChasersManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.CLOUTCHASERS), 20);
            m.celebDestinations = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                m.celebDestinations.Add(Go("CelebDestination" + i, new Vector3(i * 8 - 12, 0, 5)));
            }
            return m;
        }

        /// <summary>
        /// Builds eight trees in two rows of four at x = -12, -4, 4 and 12, with z = -8 for trees 0
        /// to 3 and z = 8 for trees 4 to 7. Tree i gets the fruit value at i modulo the FRUITTYPE
        /// count, so the values repeat if the enum has fewer than eight. Eight player displays are
        /// made and given to the manager by name.
        /// </summary>
        static StageManager Scavengers()
        {
            var m = Manager<SneakyScavengersManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.SCAVENGERS), 20);
            m.winFruitAmount = 4;
            m.scavengersCam = Add<Camera>("ScavengersCamera", null);
            var fruits = (SneakyScavengersManager.FRUITTYPE[])System.Enum.GetValues(typeof(SneakyScavengersManager.FRUITTYPE));
            for (int i = 0; i < 8; i++)
            {
                var tree = Trigger("Tree" + i, new Vector3((i % 4) * 8 - 12, 1, i < 4 ? -8 : 8), new Vector3(2, 2, 2), "Item").AddComponent<ScavengersTree>();
                tree.myFruit = fruits[i % fruits.Length];
                tree.Fill();
                // All four display references are used right after Fill, so Fill has to leave
                // every one of them set. Every tree starts with all its fruit displays hidden,
                // whatever its fruit.
                foreach (var display in new[] { tree.orangesDisplay, tree.bananasDisplay, tree.pearsDisplay, tree.applesDisplay })
                {
                    display.SetActive(false);
                }
            }
            var canvas = Go("ScavengersCanvas");
            canvas.AddComponent<Canvas>();
            var displays = new List<UIScavengersPlayerDisplay>();
            for (int i = 0; i < 8; i++)
            {
                // Fill returns the display itself here, and that return value is what goes into
                // the list.
                displays.Add(Add<UIScavengersPlayerDisplay>("ScavengersPlayerDisplay" + i, canvas.transform, false).Fill());
            }
            m.Set("_playerDisplays", displays);
            return m;
        }

        /// <summary>
        /// Beyond the manager, this mode only adds a hint zone at the origin.
        /// </summary>
        static StageManager HeadHunters()
        {
            var m = Manager<HeadhuntersManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.HEADHUNTERS), 20);
            m.seekerHintZone = Go("SeekerHintZone", Vector3.zero);
            return m;
        }

        /// <summary>
        /// Sets the goose attack object by name. GetRange then gives this manager its own four-item
        /// list, so the shared 12-item shirt cache stays whole for every other manager.
        /// </summary>
        static StageManager Goose()
        {
            var m = Manager<BrebBrebGooseManager>("StageManager", GameAssets.Mode(GameModeData.GameModeType.BREBVSGOOSE), 20);
            m.Set("_gooseAttack", Go("GooseAttack", Vector3.zero));
            // Four shirts here: the last one (index 3, the one the goose and the crowd spawn in) marks the goose.
            m.stageShirts = m.stageShirts.GetRange(0, 4);
            return m;
        }
    }
}
