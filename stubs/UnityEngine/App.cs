// Stands in for UnityEngine's application, device and logging types, its enums and attributes, and WWW (no network).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static string lastURL;
        internal static bool quitRequested;

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string version => "1.0";
        public static string identifier => "com.example.game";
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// OpenURL only stores and logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastURL = url;
            Console.Error.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Quit only sets a flag; Unity ends the player.
        /// </summary>
        public static void Quit() => quitRequested = true;

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback cb)
        {
            // The callback runs at once, before the method returns, with an empty id; Unity calls
            // back later.
            cb("", false, "no id");
            return true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object m) => Console.Error.WriteLine(m);
        public static void LogWarning(object m) => Console.Error.WriteLine("Warning: " + m);
        public static void LogError(object m) => Console.Error.WriteLine("Error: " + m);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => true;
        public static bool supportsVibration => true;
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public class WWW
    {
        /// <summary>
        /// No request is made: isDone is true and error is set at once, where Unity downloads the
        /// address.
        /// </summary>
        public WWW(string url) { }
        public string error => "no network";
        public bool isDone => true;
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English, French, German, Italian, Japanese, Portuguese, Russian, Spanish, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum HideFlags { None, DontSave }
    public enum TextAnchor { LowerRight }
    public enum ForceMode { Acceleration }

    public enum KeyCode { UpArrow, DownArrow }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : Attribute { }
    public sealed class MultilineAttribute : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type t) => type = t;
    }
}
