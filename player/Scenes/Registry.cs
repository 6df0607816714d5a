/*
 * Registers every scene name with a builder. After each build, it applies Build.Defaults to every
 * component in the scene, inactive ones included.
 */
using UnityEngine.SceneManagement;

namespace Player.Scenes
{
    /// <summary>Every scene the game loads, by name, with its builder.</summary>
    public static class Registry
    {
        /// <summary>The mode suffixes LobbyGameController and NetworkGameManager put after a stage's name.</summary>
        public static readonly string[] Suffixes = { "", "_DR", "_KK", "_AS", "_CC", "_SC", "_HH", "_BVG", "_VMP" };

        public static void RegisterAll()
        {
            Prefabs.MakeAll();
            Register("U_Preload", Preload.Build);
            Register("U_MainMenu", MainMenu.Build);
            // Each stage gets one scene per suffix, and the empty suffix gives the bare stage
            // name: 4 stages by 9 suffixes make 36 stage scenes, such as U_SushiCity_KK.
            foreach (var stage in MainMenu.Stages)
            {
                foreach (var suffix in Suffixes)
                {
                    string scene = stage + suffix;
                    // stage and suffix are scoped per loop iteration, so each closure builds its
                    // own pair.
                    Register(scene, () => Stage.Build(stage, suffix));
                }
            }
            Register("U_WinnerDisplayScreen", Winner.Build);
        }

        static void Register(string scene, System.Action build)
        {
            SceneManager.RegisterScene(scene, () =>
            {
                build();
                Player.Build.Defaults(UnityEngine.Object.FindObjectsOfType<UnityEngine.Component>(true));
            });
        }
    }
}
