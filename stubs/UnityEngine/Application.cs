// Stand-in for the Unity engine: Application, Screen and the device enums, for a 1280x720 desktop with no store or browser.
namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Engine.DataFolder.</summary>
        public static string persistentDataPath
        {
            get { return Engine.DataFolder; }
        }

        /// <summary>Engine.DataFolder.</summary>
        public static string streamingAssetsPath
        {
            get { return Engine.DataFolder; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string unityVersion
        {
            get { return "stand-in"; }
        }

        public static int targetFrameRate { get; set; }

        /// <summary>Sets Engine.QuitRequested; the Player stops.</summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        /// <summary>No browser here: the URL is written to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = width;
                r.height = height;
                return r;
            }
        }

        public static int sleepTimeout { get; set; }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
