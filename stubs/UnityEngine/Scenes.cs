// Stand-in for the engine's scene manager, Resources, Application, Debug and Screen. A scene is a build callback
// registered with GameLoop.RegisterScene; an unknown name loads an empty scene of that name.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Outside a frame this loads at once, unlike Unity, where LoadScene always completes in
        /// the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (GameLoop.inFrame) GameLoop.loads.Add(new AsyncOperation { scene = name, framesLeft = 0 });
            else DoLoad(name);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            GameLoop.loads.Add(op);
            return op;
        }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene, wakes it, then tells sceneLoaded.
        internal static void DoLoad(string name)
        {
            foreach (var go in GameObject.all.ToArray())
                if (go && !go.keep && !go.asset && go.transform.parent == null) GameLoop.DestroyNow(go);
            active = new Scene { name = name, buildIndex = GameLoop.sceneOrder.IndexOf(name) };
            // An unregistered name still clears the old objects and becomes the active scene,
            // whereas Unity logs an error and loads nothing.
            if (GameLoop.scenes.TryGetValue(name, out var build)) GameLoop.Build(build);
            else Debug.Log("Scene '" + name + "' has no content here: its objects are engine scene data (empty scene).");
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = default;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            if (GameLoop.resources.TryGetValue(path, out var list))
                foreach (var o in list)
                    if (systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
            return found.ToArray();
        }
        /// <summary>
        /// Nothing is unloaded and the operation is already done, unlike Unity, where the unload
        /// runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }

    public static class Application
    {
        // The save folder: the GAME_DATA_PATH environment variable, else "save" in the working directory.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string dataPath => Directory.GetCurrentDirectory();
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
        public static void Quit()
        {
            Debug.Log("Application quit");
            GameLoop.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values any script may overwrite, unlike Unity's read-only properties that report
        /// the real window size.
        /// </summary>
        public static int width = 1920, height = 1080;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
