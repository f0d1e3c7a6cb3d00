// Stand-in for Unity's Object.FindObjectsOfType: the components of the type on the active objects
// of the loaded scene (assets and inactive objects are not found, as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (T c in go.GetComponents<T>())
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }
    }
}
