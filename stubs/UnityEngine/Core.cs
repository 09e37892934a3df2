// Stand-in for the Unity engine: logging, application and device settings, input, attributes, JSON and URL helpers.
using System;
using Newtonsoft.Json;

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

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log, "");
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning, "");
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, Environment.StackTrace);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        private static void Write(object message, LogType type, string stackTrace)
        {
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            if (type == LogType.Exception)
            {
                Console.Error.WriteLine(stackTrace);
            }
            Application.Report(text, stackTrace, type);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    // Player settings come from environment variables (FENIX_APP_VERSION, FENIX_SYSTEM_LANGUAGE) or the setters.
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceived;
        // No memory warnings here.
        public static event LowMemoryCallback lowMemory
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Settable here, unlike Unity, where Application.version, identifier, platform, isEditor
        /// and internetReachability are read-only.
        /// </summary>
        public static string version { get; set; } = Environment.GetEnvironmentVariable("FENIX_APP_VERSION") ?? "1.0.0";
        public static string identifier { get; set; } = "fenix.local";
        public static string unityVersion => "stand-in";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static int targetFrameRate { get; set; } = 60;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage { get; set; } =
            Enum.TryParse(Environment.GetEnvironmentVariable("FENIX_SYSTEM_LANGUAGE"), out SystemLanguage language) ? language : SystemLanguage.English;

        /// <summary>
        /// Only writes the URL to standard error; Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Error.WriteLine("[OpenURL] " + url);
        }

        internal static void Report(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13
    }

    // No keyboard here: commands come through the text screen.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    // No Java runtime here: calls are logged and answer the default.
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T) (object) new AndroidJavaObject(className + "." + fieldName) : default;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>
    /// Uses Newtonsoft.Json, which writes public properties as well as public fields and does not
    /// read [SerializeField] on private fields; Unity's JsonUtility handles public fields and
    /// [SerializeField] fields only, so the same object can give different JSON here.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is discarded here; Unity keeps it in the attribute's oldName property.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Assertions.Must
{
    // Imported by the game but nothing in it is called.
    public static class MustExtensions
    {
    }
}
