using System;
using System.Collections.Generic;

namespace GameConfigNs
{
    /// <summary>
    /// The game's configuration of its scenes, as the data file CccData/GameConfig.json holds it.
    /// </summary>
    [Serializable]
    public class GameConfig
    {
        public List<SceneConfig> scenes = new List<SceneConfig>();

        /// <summary>
        /// The scene of that name, or null.
        /// </summary>
        public SceneConfig GetScene(string sceneName)
        {
            return scenes.Find(s => s.sceneName == sceneName);
        }
    }
}
