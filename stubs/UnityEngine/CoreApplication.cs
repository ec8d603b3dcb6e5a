// Stands in for part of the Unity engine (UnityEngine namespace): Application (paths from environment variables),
// Debug and its log, WWW (files and http), Android permissions and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string DeviceRoot => Path.Combine(Path.GetTempPath(), "elveria-device");
        /// <summary>
        /// Read from the UNITY_PERSISTENT_DATA_PATH environment variable, else a folder under the
        /// system temp path, unlike Unity, where the player supplies its own data folder.
        /// </summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? DeviceRoot + "/Android/data/com.elveria/files";
        public static string streamingAssetsPath =>
            Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") ?? DeviceRoot + "/StreamingAssets";
        /// <summary>
        /// Only sets Host.QuitCalled and the frame loop goes on, unlike Unity's Quit, which closes
        /// the player.
        /// </summary>
        public static void Quit() { Host.QuitCalled = true; }

        internal static void ResetLog() { logMessageReceived = null; }
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    // Debug.Log*: to the console, Host.Logs and Application.logMessageReceived.
    public static partial class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log, "");
        public static void LogWarning(object message) => Write(message, LogType.Warning, "");
        public static void LogError(object message) => Write(message, LogType.Error, Environment.StackTrace);
        public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Host.Logs.Add(text);
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    // WWW: file:// and plain paths read the file, http(s) is fetched (at construction; done at once).
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly byte[] data;
        readonly string url;

        public string error { get; }
        /// <summary>
        /// The constructor waits for the whole request, so a coroutine that yields this WWW resumes
        /// at once, unlike Unity, where WWW loads in the background over later frames.
        /// </summary>
        public bool isDone => true;
        public override bool keepWaiting => !isDone;
        public byte[] bytes => data ?? new byte[0];
        public string text => data == null ? "" : new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                    data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else
                {
                    data = File.ReadAllBytes(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url);
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public Texture2D texture
        {
            get { var tex = new Texture2D(2, 2); tex.LoadImage(bytes); return tex; }
        }
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        public AudioClip GetAudioClip(bool threeD) => AudioClip.FromFile(Path.GetFileNameWithoutExtension(url), bytes);
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public partial class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Android
{
    // The device's permission dialog answers yes: a requested permission is granted.
    public partial struct Permission
    {
        public const string Microphone = "android.permission.RECORD_AUDIO";
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        internal static readonly HashSet<string> granted = new HashSet<string>();

        public static bool HasUserAuthorizedPermission(string permission) => granted.Contains(permission);
        /// <summary>
        /// Grants the permission at once with no dialog, unlike Android, where the user may refuse
        /// it.
        /// </summary>
        public static void RequestUserPermission(string permission) { granted.Add(permission); }
    }
}
