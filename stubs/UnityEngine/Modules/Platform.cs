// Stand-in for Unity's device and platform classes (Application, Screen, SystemInfo, Handheld, ScreenCapture, Android JNI): plain desktop values, actions logged.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }
    public enum KeyCode { None = 0, C = 99 }

    public static class Application
    {
        /// <summary>
        /// In the editor Unity reports an editor platform, but here the host operating system
        /// always maps to its player value.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        // Settable by the host or a test (e.g. NotReachable to play offline).
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only logs, while Unity opens the URL in the system browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
    }

    // A phone-sized screen; the host may set other values.
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        static string id;
        // Like Unity on a desktop: a hash of what identifies this machine and user.
        public static string deviceUniqueIdentifier => id ??=
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class Handheld
    {
        static AndroidActivityIndicatorStyle style = AndroidActivityIndicatorStyle.DontShow;
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Handheld.style = style;
        public static void StartActivityIndicator() => Debug.Log("[Handheld] activity indicator shown (" + style + ")");
        public static void StopActivityIndicator() => Debug.Log("[Handheld] activity indicator hidden");
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => Debug.Log("[ScreenCapture] " + filename + " not written: nothing is rendered");
    }

    // Java calls are logged; they answer what the desktop has in place of the Android value.
    public class AndroidJavaObject
    {
        protected readonly string className;
        /// <summary>
        /// The arguments are dropped and no Java object exists, while Unity passes them to the Java
        /// constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) => Invoke<T>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Invoke<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Invoke<object>(methodName, args);
        public T GetStatic<T>(string fieldName) => Invoke<T>(fieldName, new object[0]);

        T Invoke<T>(string member, object[] args)
        {
            Debug.Log("[AndroidJava] " + className + "." + member + "(" + string.Join(", ", args) + ")");
            // Other members give default(T), or a new logged proxy named class.member when T is
            // AndroidJavaObject, where Unity would run the Java code and return its result.
            object v = (className + "." + member) switch
            {
                "android.provider.Settings$Secure.ANDROID_ID" => "android_id",
                "android.provider.Settings$Secure.getString" when args.Length > 1 && "android_id".Equals(args[1]) => SystemInfo.deviceUniqueIdentifier.Substring(0, 16),
                "net.agasper.unitysharingplugin.Sharing.GetImagePath" => Path.Combine(Path.GetTempPath(), "share.png"),
                _ => typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className + "." + member) : null,
            };
            return v is T t ? t : default;
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
