// Stand-in for the Unity engine's Time, Input and Random: simulated time, host-driven input, a seeded generator.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Simulated time: it advances only with EngineHost.Frame.</summary>
    public static class Time
    {
        internal static double s_Time;
        private static float s_DeltaTime;
        private static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_DeltaTime = dt;
            s_Time += s_DeltaTime;
        }

        internal static void ResetAll()
        {
            s_Time = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
        }
    }

    /// <summary>Key codes (Unity's values).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    /// <summary>Input as the host gives it: EngineHost.PressKey makes GetKeyDown true for one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_DownKeys = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_PendingButtons = new HashSet<int>();
        private static readonly HashSet<int> s_DownButtons = new HashSet<int>();
        internal static Vector3 s_MousePosition;

        public static bool GetKeyDown(KeyCode key) { return s_DownKeys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_DownButtons.Contains(button); }
        public static Vector3 mousePosition { get { return s_MousePosition; } }

        internal static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

        /// <summary>Frame start: what was pressed since the last frame is "down" during this one.</summary>
        internal static void BeginFrame()
        {
            s_DownKeys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
            s_DownButtons.UnionWith(s_PendingButtons);
            s_PendingButtons.Clear();
        }

        internal static void EndFrame()
        {
            s_DownKeys.Clear();
            s_DownButtons.Clear();
        }

        internal static void ResetAll()
        {
            s_PendingKeys.Clear();
            s_PendingButtons.Clear();
            EndFrame();
            s_MousePosition = Vector3.zero;
        }
    }

    /// <summary>Random numbers; EngineHost.Reset reseeds, so runs repeat.</summary>
    public static class Random
    {
        private const int DefaultSeed = 12345;
        private static System.Random s_Random = new System.Random(DefaultSeed);

        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        /// <summary>An int in [minInclusive, maxExclusive); minInclusive when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        }

        internal static void ResetAll() { InitState(DefaultSeed); }
    }
}
