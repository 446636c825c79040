// Stand-in for the Unity engine's static services: time, input, immediate-mode GUI, screen,
// application, saved preferences, logging, scenes, and the namespaces of UI and Unity's ads.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine {
    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { None, Space, F }

    public static class Input {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool fireUp;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey (KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Returns true for every frame a key is held, the same as GetKey, whereas Unity's
        /// GetKeyDown is true only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown (KeyCode key) => keys.Contains(key);
        public static bool GetButtonUp (string buttonName) => buttonName == "Fire1" && fireUp;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState {
        public Color textColor;
    }

    public class GUIStyle {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI {
        internal static readonly List<string> drawn = new List<string>();
        internal static string pressed;
        public static void Label (Rect position, string text, GUIStyle style) { drawn.Add(text); }
        public static bool Button (Rect position, string text) {
            drawn.Add("[" + text + "]");
            if (pressed != text) {
                return false;
            }
            pressed = null;
            return true;
        }
    }

    public struct Resolution {
        public int width, height;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Screen {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; }
        public static int sleepTimeout;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        public static void SetResolution (int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application {
        public static int targetFrameRate;
        public static void LoadLevel (string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        // The renderer stand-in takes no picture; it reports the path it was asked for.
        public static void CaptureScreenshot (string filename) => Debug.Log("Screenshot asked for: " + filename);
    }

    /// <summary>
    /// Keeps int values in memory only and clears them on DeleteAll. Unity's PlayerPrefs saves them
    /// to disk, so they outlast the run.
    /// </summary>
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt (string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt (string key, int value) { ints[key] = value; }
        public static void DeleteAll () { ints.Clear(); }
    }

    public static class Debug {
        public static void Log (object message) => Console.WriteLine(message);
        public static void LogError (object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Draws nothing in this stub; in Unity the ray shows as a line in the Scene view.
        /// </summary>
        public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds (float seconds) { this.seconds = seconds; }
    }

    public static class Resources {
        public static void UnloadUnusedAssets () { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI {
    public class Text : Component { }
}

namespace UnityEngine.Advertisements {
    // Unity's ads package: nothing of it is called; the class keeps the namespace.
    public static class Advertisement { }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager {
        public static Scene GetActiveScene () => new Scene { name = Engine.sceneName, buildIndex = Engine.sceneIndex };
        // The scene loads at the end of the frame.
        public static void LoadSceneAsync (string sceneName) { Engine.pendingScene = sceneName; }
        public static void LoadSceneAsync (int sceneBuildIndex) { Engine.pendingScene = Engine.SceneName(sceneBuildIndex); }
    }
}
