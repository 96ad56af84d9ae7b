// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, clipboard,
// PlayerPrefs, JSON and logging, each doing plainly what the scripts ask of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Screen {
        public static int width => 1080;
    }

    public static class Input {
        /// <summary>
        /// Set by the player at each press.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public sealed class Camera : Behaviour {
        public static Camera current => null;
    }

    public enum NetworkReachability {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application {
        /// <summary>
        /// A setting of the player.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class GUIUtility {
        private static string _copyBuffer = string.Empty;

        public static string systemCopyBuffer {
            get => _copyBuffer;
            set {
                _copyBuffer = value;
                Console.WriteLine("Clipboard:\n" + value);
            }
        }
    }

    /// <summary>
    /// Values live in a JSON file, read and written at each call, so the next launch reads them.
    /// </summary>
    public static class PlayerPrefs {
        public static string filePath = "PlayerPrefs.json";

        private static Dictionary<string, string> Load() =>
            File.Exists(filePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) : new Dictionary<string, string>();

        public static bool HasKey(string key) => Load().ContainsKey(key);

        public static string GetString(string key) => Load().GetValueOrDefault(key, string.Empty);

        public static void SetString(string key, string value) {
            var values = Load();
            values[key] = value;
            File.WriteAllText(filePath, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Debug {
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
    }
}
