using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Brings the camera rig (Resources/Prefabs/CameraManager: the camera, its controllers and
    /// components) into the game, and points it at the player.
    /// </summary>
    public class CameraManagerLoader : Module<CameraManagerLoader>
    {
        private const string PrefabPath = "Prefabs/CameraManager";

        private GameObject mRoot;

        protected override void OnLoad()
        {
            base.OnLoad();
            mRoot = Object.Instantiate(Resources.Load<GameObject>(PrefabPath));
            mRoot.name = "CameraManager";
            Object.DontDestroyOnLoad(mRoot);
        }

        protected override void OnRelease()
        {
            Object.Destroy(mRoot);
            base.OnRelease();
        }

        public void InitFocus(Transform focus)
        {
            CameraManager.Instance.InitFocus(focus);
        }
    }
}
