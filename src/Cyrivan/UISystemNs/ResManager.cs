using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Loads the UI's prefabs and sprites from Resources by path.
    /// </summary>
    public static class ResManager
    {
        public static GameObject Load(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        public static Sprite LoadSprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }
    }
}
