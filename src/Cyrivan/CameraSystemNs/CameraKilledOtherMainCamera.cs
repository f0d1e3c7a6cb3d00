/*
 * Once per active-scene change, destroys each GameObject tagged with compareTag that carries a
 * Camera other than the manager's source camera. The check runs in OnPreCameraUpdate. mLastScene
 * remembers the scene seen on the previous frame, so the search runs only on the first frame and
 * on the first frame after a switch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// 自动销毁场景中其他同Tag的相机
    /// </summary>
    public class CameraKilledOtherMainCamera : BaseCameraComponent
    {
        public string compareTag = "MainCamera";

        private Scene mLastScene;

        public override string Name
        {
            get { return "Killed Other MainCamera"; }
        }

        public override string Tag
        {
            get { return "Function"; }
        }

        protected override void Init()
        {
            base.Init();
            EnableComponent();
        }

        protected override void OnPreCameraUpdate(CameraAgent cameraAgent)
        {
            if (SceneManager.GetActiveScene() != mLastScene)
            {
                GameObject[] gobjs = GameObject.FindGameObjectsWithTag(compareTag);
                foreach (var gobj in gobjs)
                {
                    Camera[] cams = gobj.GetComponents<Camera>();
                    
                    foreach (var cam in cams)
                    {
                        // The whole GameObject is destroyed, not just the Camera component, so
                        // everything else on it goes too.
                        if (cam != CameraManager.Instance.SourceCamera)
                            GameObject.Destroy(gobj);
                    }
                }
            }
            mLastScene = SceneManager.GetActiveScene();
        }
    }
}
