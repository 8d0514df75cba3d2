// Stand-in for the Unity engine's Application: level loads queued for the end of the frame (see Engine),
// Quit (OnApplicationQuit to every object, then Engine.QuitRequested), OpenURL only logs.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name); }
        public static void Quit() { Engine.Quit(); }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        // The player's data folder: <program folder>/Data.
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

        internal static void ResetState() { runInBackground = false; }
    }
}
