// Stand-in for UnityEngine (Unity engine): Application, Debug, Time, Screen, Input, SystemInfo and small device services.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Debug
    {
        private sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        /// <summary>
        /// Messages go to standard error only when BOARDGAME_LOG is 1; otherwise they reach only
        /// logMessageReceivedThreaded handlers, unlike Unity, which writes each one to the player
        /// log.
        /// </summary>
        private static readonly bool toConsole = Environment.GetEnvironmentVariable("BOARDGAME_LOG") == "1";

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        // Exceptions caught by the engine are always reported on standard error, whatever the logger says.
        public static void LogException(Exception e)
        {
            Console.Error.WriteLine($"[Exception] {e}");
            Application.Raise($"{e.GetType().Name}: {e.Message}", e.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(LogType type, object message)
        {
            if (!unityLogger.logEnabled)
            {
                return;
            }
            string text = message?.ToString() ?? "Null";
            if (toConsole)
            {
                Console.Error.WriteLine($"[{type}] {text}");
            }
            Application.Raise(text, "", type);
        }
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        public static string version => "1.0.0";
        public static string identifier => "com.boardgame.stones";
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static string persistentDataPath => Directory.CreateDirectory(UnityStandIn.Settings.DataFolder).FullName;
        public static string dataPath => Path.Combine(UnityStandIn.Settings.DataFolder, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static void Quit()
        {
            Engine.quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// The URL is only recorded in Device.OpenedUrls, unlike Unity, which opens it in the
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => UnityStandIn.Device.OpenedUrls.Add(url);

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"[Exception in log handler] {e}");
            }
        }

        internal static void ClearEvents() => logMessageReceivedThreaded = null;
    }

    public static class Time
    {
        public static float time => (float)Engine.clock;
        public static float deltaTime => UnityStandIn.Loop.FrameTime;
        /// <summary>
        /// This uses the same clock as time here, unlike Unity, where it is real time not held for
        /// the frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.clock;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        private static ScreenOrientation current = ScreenOrientation.Portrait;
        private static bool Landscape => current == ScreenOrientation.LandscapeLeft || current == ScreenOrientation.LandscapeRight;

        /// <summary>
        /// This is a fixed 1080 by 1920 portrait screen, swapped in landscape, with a fixed dpi;
        /// Unity reports the device's display.
        /// </summary>
        public static int width => Landscape ? 1920 : 1080;
        public static int height => Landscape ? 1080 : 1920;
        public static float dpi => 420;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset()
        {
            current = ScreenOrientation.Portrait;
            sleepTimeout = SleepTimeout.SystemSetting;
        }

        public static ScreenOrientation orientation
        {
            get => current;
            set
            {
                if (value != ScreenOrientation.AutoRotation)
                {
                    current = value;
                }
            }
        }
    }

    public sealed class SystemInfo
    {
        /// <summary>
        /// This id is fixed here; Unity gives one per device.
        /// </summary>
        public static string deviceUniqueIdentifier => "standin-device-0001";
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
    }

    // The device's position is a setting (BOARDGAME_LOCATION "latitude,longitude,altitude", or StandIn in a test);
    // without one location is not enabled by the user and starting it fails.
    public class LocationService
    {
        public static float[] StandIn = Parse(Environment.GetEnvironmentVariable("BOARDGAME_LOCATION"));

        public bool isEnabledByUser => StandIn != null;
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData { get; private set; }

        /// <summary>
        /// Status goes straight to Running or Failed, where Unity passes through Initializing
        /// first.
        /// </summary>
        public void Start()
        {
            status = StandIn == null ? LocationServiceStatus.Failed : LocationServiceStatus.Running;
            if (StandIn != null)
            {
                lastData = new LocationInfo { latitude = StandIn[0], longitude = StandIn[1], altitude = StandIn[2] };
            }
        }

        public void Stop() => status = LocationServiceStatus.Stopped;

        static float[] Parse(string text) => string.IsNullOrEmpty(text) ? null
            : Array.ConvertAll(text.Split(','), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
    }

    public class Input
    {
        private static readonly Queue<KeyCode> queued = new Queue<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static LocationService location { get; } = new LocationService();

        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        internal static void Queue(KeyCode key)
        {
            lock (queued)
            {
                queued.Enqueue(key);
            }
        }

        internal static void BeginFrame()
        {
            lock (queued)
            {
                if (queued.Count > 0)
                {
                    released.Add(queued.Dequeue());
                }
            }
        }

        internal static void EndFrame() => released.Clear();

        internal static void Clear()
        {
            lock (queued)
            {
                queued.Clear();
            }
            released.Clear();
        }
    }

    public class Handheld
    {
        /// <summary>
        /// This does nothing here; Unity vibrates the device.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    // Sends nothing: answers at once.
    public sealed class Ping
    {
        public Ping(string address)
        {
        }

        public bool isDone => true;
        public int time => 1;
    }

    public sealed class Caching
    {
        public static bool ClearCache() => true;
    }

    // Nothing is drawn here: a screenshot is a blank PNG of the screen's size, written at the end of the frame where Unity
    // writes it on a phone (persistentDataPath for a relative name).
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(Application.persistentDataPath, filename);
            UnityStandIn.Loop.Post(() => File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG()));
        }
    }
}
