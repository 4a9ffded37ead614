// Stand-in for UnityEngine.Application (Unity engine): scene loads through a host callback, quit flag, platform, data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static AsyncOperation pending;
        static int pendingLevel;

        // Set by the host: builds the objects of scene `index` (scenes themselves are not written).
        public static Action<int> SceneLoader;
        // Set by Quit; the host reads it to end its loop.
        public static bool QuitRequested { get; private set; }

        public static int loadedLevel { get; private set; }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "persistent");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(int index)
        {
            Engine.DestroyScene();
            loadedLevel = index;
            Time.LevelLoaded();
            SceneLoader?.Invoke(index);
        }

        // The load happens at the end of the current frame; the operation is done from then on.
        public static AsyncOperation LoadLevelAsync(int index)
        {
            pending = new AsyncOperation();
            pendingLevel = index;
            return pending;
        }

        internal static void FinishPendingLoad()
        {
            AsyncOperation op = pending;
            if (op == null) return;
            pending = null;
            LoadLevel(pendingLevel);
            op.isDone = true;
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void Reset() { SceneLoader = null; pending = null; loadedLevel = 0; QuitRequested = false; }
    }
}
