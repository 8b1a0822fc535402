// Stand-in for Unity's engine (UnityEngine): the host surface that plays Unity's part (frames, screen, paths, records).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;

        public static readonly List<string> Calls = new List<string>();
        public static readonly List<JavaCall> JavaCalls = new List<JavaCall>();
        public static readonly List<string> Logs = new List<string>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Picture> Pictures = new Dictionary<string, Picture>();
        internal static bool InStep;

        static EngineHost()
        {
            Reset();
        }

        public static bool QuitRequested { get; internal set; }

        /// <summary>Per frame: due Starts, Update on active enabled behaviours, coroutines, then the clock moves on.</summary>
        public static void Step(int frames = 1)
        {
            // No FixedUpdate or LateUpdate runs in this loop, unlike Unity's frame.
            for (var i = 0; i < frames; i++)
            {
                InStep = true;
                try
                {
                    foreach (var b in liveBehaviours().Where(b => !b.Started).ToArray())
                    {
                        if (b.Live && !b.Started)
                        {
                            b.Started = true;
                            Lifecycle.Invoke(b, "Start");
                        }
                    }
                    foreach (var b in liveBehaviours().Where(b => b.Started).ToArray())
                    {
                        if (b.Live)
                        {
                            Lifecycle.Invoke(b, "Update");
                        }
                    }
                    Coroutines.Run();
                }
                finally
                {
                    InStep = false;
                    Time.frameCount++;
                }
            }
        }

        public static void Reset()
        {
            foreach (var gameObject in Objects)
            {
                gameObject.Destroyed = true;
                gameObject.Components.ForEach(c => c.Destroyed = true);
            }
            Objects.Clear();
            Coroutines.Clear();
            Calls.Clear();
            JavaCalls.Clear();
            Logs.Clear();
            Pictures.Clear();
            Time.frameCount = 0;
            SetScreenSize(1920, 1080);
            QuitRequested = false;
            Application.isPlaying = true;
            Application.platform = RuntimePlatform.LinuxPlayer;
            RenderTexture.active = null;
        }

        public static void SetScreenSize(int width, int height)
        {
            if (Screen.width == width && Screen.height == height)
            {
                return;
            }

            Screen.width = width;
            Screen.height = height;
            foreach (var canvas in Objects.Where(o => o.transform.parent is null && o.GetComponent<Canvas>() != null).ToArray())
            {
                canvas.transform.OnRectChanged();
            }
        }

        public static void SetPaths(string dataPath, string persistentDataPath, string streamingAssetsPath = null)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets");
        }

        /// <summary>The platform the game believes it runs on; a Linux desktop player until set.</summary>
        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void Pause(bool paused)
        {
            foreach (var b in activeBehaviours())
            {
                Lifecycle.Invoke(b, "OnApplicationPause", paused, true);
            }
        }

        public static void Quit()
        {
            foreach (var b in activeBehaviours())
            {
                Lifecycle.Invoke(b, "OnApplicationQuit");
            }
        }

        /// <summary>Puts a picture before the camera of that device name; WebCamTexture.devices lists them.</summary>
        public static void PutPicture(string device, Color32[] pixels, int width, int height)
        {
            Pictures[device] = new Picture { Pixels = pixels, Width = width, Height = height };
        }

        private static IEnumerable<MonoBehaviour> activeBehaviours()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<MonoBehaviour>().ToArray();
        }

        private static IEnumerable<MonoBehaviour> liveBehaviours()
        {
            return Objects.SelectMany(o => o.Components).OfType<MonoBehaviour>().Where(b => b.Live);
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
        }

        internal class Picture
        {
            public Color32[] Pixels;
            public int Width;
            public int Height;
        }
    }

    public class JavaCall
    {
        public string ClassName;
        public string Method;
        public object[] Args;
        public bool IsStatic;
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// The clock is derived from frames, not measured: each Step adds 0.02 s, so a
        /// WaitForSeconds(1) needs 50 Steps.
        /// </summary>
        public static float time { get { return frameCount * EngineHost.FrameTime; } }
        /// <summary>
        /// Equals the game clock here, whereas Unity reports real wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        /// <summary>
        /// Always the fixed frame time here, whereas Unity measures the real length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameTime; } }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;
        public static RuntimePlatform platform { get; internal set; }
        public static string dataPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string streamingAssetsPath { get; internal set; }

        public static void Quit()
        {
            // Only raises the flag and no OnApplicationQuit runs, whereas Unity's player quits and
            // sends OnApplicationQuit.
            EngineHost.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        /// <summary>
        /// Only two platforms exist here, unlike Unity's much longer list.
        /// </summary>
        LinuxPlayer,
        Android
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            add("Log: " + message);
        }

        public static void LogWarning(object message)
        {
            add("Warning: " + message);
        }

        public static void LogError(object message)
        {
            add("Error: " + message);
        }

        /// <summary>An exception as an error: its type and message.</summary>
        public static void LogException(System.Exception exception)
        {
            // No stack trace is logged, unlike Unity.
            LogError(exception.GetType().Name + ": " + exception.Message);
        }

        private static void add(string line)
        {
            lock (EngineHost.Logs)
            {
                EngineHost.Logs.Add(line);
            }

            System.Console.WriteLine(line);
        }
    }
}
