/*
 * Camera image effect that owns one material and a cloned PostEffectAsset, running the asset's
 * stages and then a final blit through that material. Awake publishes the instance through a
 * static property and creates the setter tables. Stages fill those tables in Init, and
 * SetFloatValue, SetBoolValue and message handlers call them by name. Cutscene messages swap depth
 * of field between the values saved in Awake and fixed cutscene values.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.MessageSystem;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;

namespace Pelnorex.PostEffect
{
    [ImageEffectAllowedInSceneView, RequireComponent(typeof(Camera)), DisallowMultipleComponent, ExecuteInEditMode]
    public class PostEffectCtr : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        private Shader shader;

        [SerializeField]
        PostEffectAsset asset;
        /// <summary>
        /// Created from shader on first access.
        /// </summary>
        private Material Mat
        {
            get
            {
                if (mat == null)
                    mat = new Material(shader);
                return mat;
            }
            set
            {
                mat = value;
            }
        }

        /// <summary>
        /// Keyed by the name's string hash, with one setter per name.
        /// </summary>
        internal Dictionary<int, System.Action<float>> floatAction;
        internal Dictionary<int, System.Action<bool>> boolAction;

        private Material mat;

        /// <summary>
        /// Holds the last instance to run Awake; stages and other scripts reach the controller
        /// through it.
        /// </summary>
        private static PostEffectCtr postEffect;
        public static PostEffectCtr PostEffect
        {
            get
            {
                return postEffect;
            }
        }

        UnityStandardAssets.ImageEffects.DepthOfField dof;
        private float focalLength = 0f;
        private float focalSize = 0;
        private float aperture = 0f;
        private float maxBlurSize = 0f;

        void Awake()
        {
            postEffect = this;

            floatAction = new Dictionary<int, System.Action<float>>();
            boolAction = new Dictionary<int, System.Action<bool>>();

            dof = GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
            if (dof != null)
            {
                // The camera's starting depth-of-field values, restored when a cutscene ends or is
                // skipped.
                focalLength = dof.focalLength;
                focalSize = dof.focalSize;
                aperture = dof.aperture;
                maxBlurSize = dof.maxBlurSize;
            }
        }

        // Use this for initialization
        void Start()
        {
            MessageManager.Instance.Subscribe("CutSceneEnd", CameraDofNormal);
            MessageManager.Instance.Subscribe("OnCutSceneSkip", CameraDofNormal);
            MessageManager.Instance.Subscribe("CutSceneStart", CameraDofCutScene);
            // A missing shader is only logged here.
            if (shader == null)
            {
                Debug.LogError("Shader Missing!");
            }
            // Without an asset the component disables itself, and the blur and gray subscriptions
            // below are never made.
            if (asset == null)
            {
                enabled = false;
                return;
            }
            // The clone keeps runtime changes off the project asset; Init must follow so the
            // stages register on this controller.
            asset = GameObject.Instantiate(asset);
            asset.Init();
            MessageManager.Instance.Subscribe("CameraBlur", CameraBlur);
            MessageManager.Instance.Subscribe("CameraAshed", CameraGray);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("CameraBlur", CameraBlur);
            MessageManager.Instance.Unsubscribe("CameraAshed", CameraGray);
            MessageManager.Instance.Unsubscribe("CutSceneEnd", CameraDofNormal);
            MessageManager.Instance.Unsubscribe("OnCutSceneSkip", CameraDofNormal);
            MessageManager.Instance.Unsubscribe("CutSceneStart", CameraDofCutScene);
        }

        void CameraBlur(object[] obj)
        {
            // The message payload's first element must be a boxed bool, or the cast throws.
            SetBoolValue(Blur.Enable, (bool)(obj[0]));
        }

        void CameraGray(object[] obj)
        {
            SetBoolValue(GrayScale.Enable, (bool)(obj[0]));
        }

        void CameraDofNormal(object[] obj)
        {
            if (dof != null)
            {
                // Refocuses on the player's actor and restores the values saved in Awake.
                dof.focalTransform = Module<Player>.Self.actor.transform;
                dof.focalLength = focalLength;
                dof.focalSize = focalSize;
                dof.aperture = aperture;
                dof.maxBlurSize = maxBlurSize;
            }
        }

        void CameraDofCutScene(object[] obj)
        {
            if (dof != null)
            {
                dof.focalTransform = null;
                dof.focalLength = 5.42f;
                dof.focalSize = 0.917f;
                dof.aperture = 0.628f;
                dof.maxBlurSize = 1.083f;
            }
        }

        void OnRenderImage(RenderTexture source, RenderTexture destTexture)
        {
            if (asset == null)
            {
                enabled = false;
                return;
            }
            // Mat makes sure the material exists before the stages configure it; whatever texture
            // the last stage returns is then blitted to the destination through it.
            source = asset.OnRender(Mat, source, destTexture);
            Graphics.Blit(source, destTexture, mat);
        }

        internal void AddFloatAction(string name, System.Action<float> action)
        {
            // A duplicate name is logged, and the first setter is kept.
            if (!floatAction.ContainsKey(name.GetHashCode()))
            {
                floatAction.Add(name.GetHashCode(), action);
            }
            else
            {
                Debug.LogError("Name of " + name + " is already exist");
            }
        }

        internal void AddBoolAction(string name, System.Action<bool> action)
        {
            if (!boolAction.ContainsKey(name.GetHashCode()))
            {
                boolAction.Add(name.GetHashCode(), action);
            }
            else
            {
                Debug.LogError("Name of " + name + " is already exist");
            }
        }

        public void SetFloatValue(string name, float value)
        {
            // Unknown names are ignored.
            if (floatAction.ContainsKey(name.GetHashCode()))
            {
                floatAction[name.GetHashCode()](value);
            }
        }

        public void SetBoolValue(string name, bool value)
        {
            if (boolAction.ContainsKey(name.GetHashCode()))
            {
                boolAction[name.GetHashCode()](value);
            }
        }
    }
}
