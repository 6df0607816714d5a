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
            SceneManager.RegisterScene("U_Preload", Preload.Build);
            SceneManager.RegisterScene("U_MainMenu", MainMenu.Build);
            foreach (var stage in MainMenu.Stages)
            {
                foreach (var suffix in Suffixes)
                {
                    string scene = stage + suffix;
                    SceneManager.RegisterScene(scene, () => Stage.Build(stage, suffix));
                }
            }
            SceneManager.RegisterScene("U_WinnerDisplayScreen", Winner.Build);
        }
    }
}
