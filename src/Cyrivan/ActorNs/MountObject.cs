using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// An object attached to one of an actor's bones, kept under the resource path and the bone
    /// it was attached with.
    /// </summary>
    public class MountObject
    {
        public readonly string resPath;
        public readonly string boneName;
        public readonly GameObject obj;

        public MountObject(string resPath, string boneName, GameObject obj)
        {
            this.resPath = resPath;
            this.boneName = boneName;
            this.obj = obj;
        }

        public bool Match(string resPath)
        {
            return this.resPath == resPath;
        }

        public bool Match(string resPath, string boneName)
        {
            return this.resPath == resPath && this.boneName == boneName;
        }

        public void SetActive(bool active)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }

        public void Destroy()
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }
}
