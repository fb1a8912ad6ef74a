// Stands in for the Unity engine: Debug, Application, Screen, Input, GUI, Resources, WWW and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Replaces engine services with console output, fixed platform and screen values, and files
    /// under the output directory.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        // As the player does: OnApplicationQuit to every script, PlayerPrefs written, process ends.
        public static void Quit()
        {
            foreach (var b in Object.FindObjects<MonoBehaviour>()) Engine.Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            Environment.Exit(0);
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// A fixed value here, while Unity reports the monitor's actual mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        /// <summary>
        /// Only the size is kept; fullscreen and refresh rate are ignored, unlike Unity, which
        /// applies them.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Input
    {
        // A desktop has no accelerometer.
        public static Vector3 acceleration => Vector3.zero;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
    }

    public static class GUILayout
    {
        // What OnGUI drew this frame (text and colour); the frame loop clears it before OnGUI.
        internal static readonly List<(string text, Color color)> labels = new List<(string, Color)>();
        public static void Label(string text) => labels.Add((text, GUI.color));
    }

    public static class Resources
    {
        // Text files under <output>/Resources/<path>.<ext> load as TextAssets.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(file);
            var hit = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            // Any type but TextAsset gives null here, where Unity loads it.
            if (hit == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset { name = Path.GetFileName(file), text = File.ReadAllText(hit) };
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public enum AudioType { MPEG = 13, OGGVORBIS = 14 }

    // Reads file:// URLs; other hosts are out of reach.
    public class WWW : IDisposable
    {
        byte[] bytes;
        public string error { get; }
        public WWW(string url)
        {
            if (!url.StartsWith("file://")) { error = "Cannot connect to destination host"; return; }
            var path = Uri.UnescapeDataString(url.Substring(7));
            if (File.Exists(path)) bytes = File.ReadAllBytes(path); else error = "Couldn't open file " + path;
        }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => bytes == null ? null : new AudioClip();
        public void Dispose() => bytes = null;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only the one-type constructor exists here; Unity also accepts two or three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

// Imported by the scripts, nothing in it used.
namespace UnityEngine.Assertions { internal class Unused { } }
