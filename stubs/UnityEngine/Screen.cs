// Stand-in for the Unity engine's Screen (UnityEngine).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        // The engine keeps the last size and mode for the next start.
        public static int width { get; private set; } = PlayerPrefs.GetInt("Screen Width", 1920);
        public static int height { get; private set; } = PlayerPrefs.GetInt("Screen Height", 1080);
        public static bool fullScreen
        {
            get => PlayerPrefs.GetInt("Screen Fullscreen", 1) != 0;
            set => PlayerPrefs.SetInt("Screen Fullscreen", value ? 1 : 0);
        }

        /// <summary>
        /// A fixed list of three sizes, whereas Unity reports the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            PlayerPrefs.SetInt("Screen Width", width);
            PlayerPrefs.SetInt("Screen Height", height);
        }
    }
}
