// Stand-in for UnityEngine's Time, Debug, Application, SendMessageOptions and Space (Unity is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;     // seconds since EngineLoop.Reset, kept in double so steps add up exactly

        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float unscaledDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)now; } }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        // Stand-in only: what was logged as an error or a warning since EngineLoop.Reset.
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> Warnings = new List<string>();

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Warnings.Add(Convert.ToString(message));
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Errors.Add(Convert.ToString(message));
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        // Set by the host.
        public static string dataPath { get; set; }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        // Destroys every object and ends the frame loop (EngineLoop.Ended).
        public static void Unload()
        {
            EngineLoop.Unload();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum Space
    {
        World,
        Self
    }
}
