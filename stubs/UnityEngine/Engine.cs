// Stand-in for Unity's engine services: Time, Input, Application, Debug, Handheld and SystemInfo.
// The settable parts (Input.PressKeyUp, mousePosition, persistentDataPath, QuitCalled,
// VibrateCount) are the host's, stand-in only.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The frame's seconds times timeScale, set by PlayerLoop.Frame.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> m_KeysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyUp(KeyCode key)
        {
            return m_KeysUp.Contains(key);
        }

        /// <summary>
        /// Host only: GetKeyUp(key) is true during the next frame.
        /// </summary>
        public static void PressKeyUp(KeyCode key)
        {
            m_KeysUp.Add(key);
        }

        internal static void ClearKeys()
        {
            m_KeysUp.Clear();
        }
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");

        /// <summary>
        /// Host only: whether the game has called Quit.
        /// </summary>
        public static bool QuitCalled { get; internal set; }

        public static void Quit()
        {
            QuitCalled = true;
        }
    }

    /// <summary>
    /// One line on standard output for each call.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            string site = exception.TargetSite == null ? "" : " (in " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + site);
        }
    }

    /// <summary>
    /// No device: vibrating only counts.
    /// </summary>
    public static class Handheld
    {
        public static int VibrateCount;

        public static void Vibrate()
        {
            VibrateCount++;
        }
    }

    public static class SystemInfo
    {
        public static int graphicsShaderLevel
        {
            get { return 50; }
        }

        public static bool supportsComputeShaders
        {
            get { return true; }
        }

        public static bool supportsImageEffects
        {
            get { return true; }
        }

        public static bool supportsRenderTextures
        {
            get { return true; }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            return true;
        }
    }
}
