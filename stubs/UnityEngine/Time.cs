// Stand-in for the Unity engine's Time: driven only by Engine.Frame, never by the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

        internal static void Advance(float realDelta)
        {
            frameCount++;
            realtimeSinceStartup += realDelta;
            // Unlike Unity, there is no maximumDeltaTime cap, so a long frame advances game time
            // by its full length.
            deltaTime = realDelta * s_timeScale;
            time += deltaTime;
        }
        internal static void ResetState() { s_timeScale = 1f; deltaTime = 0f; time = 0f; realtimeSinceStartup = 0f; frameCount = 0; }
    }
}
