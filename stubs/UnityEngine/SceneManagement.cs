// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene and SceneManager (single-scene loads from views).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        internal sealed class Data
        {
            internal string name;
            internal bool loaded = true;
        }

        internal readonly Data data;

        internal Scene(string name)
        {
            data = new Data { name = name };
        }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        public bool Equals(Scene o) => data == o.data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists in this stub; Unity also has Additive.
        /// </summary>
        Single
    }

    public class SceneManager
    {
        public static event UnityAction<Scene> sceneUnloaded;
        // As in Unity, raised after the new scene's Awake/OnEnable, before its Start.
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Engine.ActiveScene;

        // As in Unity, the load happens at the end of the current frame.
        public static void LoadScene(string sceneName)
        {
            if (!Views.SceneExists(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.pendingScene = sceneName;
        }

        internal static void RaiseUnloaded(Scene s) => Raise(() => sceneUnloaded?.Invoke(s));

        internal static void RaiseLoaded(Scene s) => Raise(() => sceneLoaded?.Invoke(s, LoadSceneMode.Single));

        private static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void ClearEvents()
        {
            sceneUnloaded = null;
            sceneLoaded = null;
        }
    }
}
