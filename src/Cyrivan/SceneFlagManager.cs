using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The marked places of the scenes (where a research shows its preview): a flag is an object
    /// named after it under the scene's root object, which bears the scene's name.
    /// </summary>
    public class SceneFlagManager : Singleton<SceneFlagManager>
    {
        /// <summary>
        /// Null when the scene or the flag is not loaded.
        /// </summary>
        public Transform GetTransform(string sceneName, string flagName)
        {
            GameObject flag = GameObject.Find(sceneName + "/" + flagName);
            return flag != null ? flag.transform : null;
        }
    }
}
