using System.Collections.Generic;
using System.Linq;
using JustActNatural.Core;
using SCPE;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>Stage scenes: the floor, the stage manager of the mode, spawn points and the mode's objects.</summary>
    public static partial class Stage
    {
        static List<ClothesItem> _hair;
        static List<ClothesItem> _shirts;

        static List<ClothesItem> Clothes(string name, int count)
        {
            var holder = Go(name);
            var list = new List<ClothesItem>();
            for (int i = 0; i < count; i++)
            {
                list.Add(Go(name + i, holder.transform).AddComponent<ClothesItem>());
            }
            EngineLoop.MakePrefab(holder);
            return list;
        }

        public static PostProcessProfile Profile()
        {
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.settings.Add(ScriptableObject.CreateInstance<Blur>());
            return profile;
        }

        /// <summary>A stage manager (or the mode's subclass) with the stage's items, clothes and profile.</summary>
        public static T Manager<T>(string name, GameModeData mode, int npcs) where T : StageManager
        {
            _hair ??= Clothes("StageHair", 12);
            _shirts ??= Clothes("StageShirts", 12);
            var m = Add<T>(name);
            m.gameMode = mode;
            m.stageProfile = Profile();
            m.totalNPCs = npcs;
            m.hiderItems = GameAssets.HiderItems;
            m.seekerItems = GameAssets.SeekerItems;
            m.stageHair = _hair;
            m.stageShirts = _shirts;
            return m;
        }

        public static StageManager Manager(string name, GameModeData mode, int npcs)
        {
            return Manager<StageManager>(name, mode, npcs);
        }

        /// <summary>The ground: a box collider the size of the walkable area.</summary>
        public static GameObject Floor(Vector3 center, Vector3 size)
        {
            var floor = Go("Floor", center);
            var box = floor.AddComponent<BoxCollider>();
            box.size = size;
            return floor;
        }
    
        /// <summary>Builds a stage scene for one mode suffix.</summary>
        public static void Build(string stage, string suffix)
        {
            Floor(Vector3.zero, new Vector3(60, 1, 60));
            Manager("StageManager", GameAssets.Mode(GameModeData.GameModeType.DIAMONDGRAB), 20);
        }
    }
}
