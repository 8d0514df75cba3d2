// Stand-in for the Unity engine's Screen: the window size and full-screen flag (1024x768 windowed at
// start), the desktop resolution and the full-screen modes.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        internal static Resolution s_desktop;
        internal static Resolution[] s_resolutions;
        static int s_width, s_height, s_refresh;
        static bool s_fullScreen;

        static Screen() { ResetState(); }

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static bool fullScreen { get { return s_fullScreen; } set { s_fullScreen = value; } }
        // Windowed: the desktop's resolution, as in Unity; full screen: the current mode.
        public static Resolution currentResolution
        {
            get { return s_fullScreen ? new Resolution { width = s_width, height = s_height, refreshRate = s_refresh } : s_desktop; }
        }
        public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // Size changes here take effect at once; Unity applies a resolution switch only when
            // the current frame ends.
            s_width = width; s_height = height; s_fullScreen = fullscreen;
            s_refresh = preferredRefreshRate > 0 ? preferredRefreshRate : s_desktop.refreshRate;
        }

        internal static void ResetState()
        {
            s_desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
            int[] modes = { 640, 480, 800, 600, 1024, 768, 1280, 720, 1280, 800, 1280, 1024, 1366, 768, 1440, 900, 1600, 900, 1680, 1050, 1920, 1080 };
            s_resolutions = new Resolution[modes.Length / 2];
            for (int i = 0; i < s_resolutions.Length; i++)
                s_resolutions[i] = new Resolution { width = modes[2 * i], height = modes[2 * i + 1], refreshRate = 60 };
            s_width = 1024; s_height = 768; s_refresh = 60; s_fullScreen = false;
        }
    }
}
