// Stand-in for Unity's UnityEngine.SceneManagement: there are no scene files, so the one scene is
// the loaded, active "Main" scene the host starts in. Loading by name makes that name the active
// scene and raises sceneLoaded; GetSceneByName finds only loaded scenes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        /// <summary>Every object lies in the active scene (there is one).</summary>
        public SceneManagement.Scene scene
        {
            get { return SceneManagement.SceneManager.GetActiveScene(); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single, Additive
    }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        public bool isLoaded
        {
            get { return sceneName != null && SceneManager.loaded.Contains(sceneName); }
        }

        public bool IsValid()
        {
            return sceneName != null;
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.sceneName == rhs.sceneName;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.sceneName != rhs.sceneName;
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return sceneName == null ? 0 : sceneName.GetHashCode();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<string> loaded = new List<string> { "Main" };
        static string active = "Main";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static Scene GetSceneByName(string name)
        {
            return loaded.Contains(name) ? new Scene(name) : new Scene();
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                loaded.Clear();
            }
            loaded.Remove(sceneName);
            loaded.Add(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                active = sceneName;
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene(sceneName), mode);
            }
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
        }
    }
}
