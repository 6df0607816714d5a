using static Player.Build;

namespace Player.Scenes
{
    /// <summary>U_WinnerDisplayScreen: the ranking, the avatars and the ceremony.</summary>
    public static class Winner
    {
        public static void Build()
        {
            Go("WinnerScene");
        }
    }
}
