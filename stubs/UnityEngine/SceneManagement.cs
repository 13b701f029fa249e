// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are built by code
// that the host registers by name (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// The scene loads at the start of the next frame.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => pending = sceneName;

        /// <summary>
        /// Single mode: every object not kept by DontDestroyOnLoad goes, then the scene is built.
        /// </summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded: it is not registered.");
                return;
            }
            Engine.DestroyNow(Engine.objects.Where(go => go && !go.isAsset && go.transform.parent == null && !go.keepOnLoad).ToList());
            build();
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}
