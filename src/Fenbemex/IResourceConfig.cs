/*
 * Resource settings contract: a scene parent path, a lookup from name to path, and an instantiate
 * hook that returns an object.
 */
namespace Fenbemex
{
    public interface IResourceConfig
    {
        string SceneParentPath { get; }

        string GetResourcePath(string resourceName);
        UnityEngine.Object OnInstantiate(UnityEngine.Object obj);
    }
}
