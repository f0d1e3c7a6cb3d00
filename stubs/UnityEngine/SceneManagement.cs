// Stand-in for Unity's UnityEngine.SceneManagement: there are no scene files, so the one scene is
// the loaded, active "Main" scene the host starts in, and every object lies in it; GetSceneByName
// finds no other.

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
            get { return sceneName != null; }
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
        const string Main = "Main";

        public static Scene GetActiveScene()
        {
            return new Scene(Main);
        }

        public static Scene GetSceneByName(string name)
        {
            return name == Main ? new Scene(Main) : new Scene();
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
        }
    }
}
