/*
 * Draws an outline post-effect on the camera this component sits on. In OnPreCull, registered
 * objects are moved to layer 27 or 28, two hidden child cameras render through cullMask and
 * selectMask into render textures, and the objects go back to their stored layers. OnRenderImage
 * then blits the camera image through the outline material with both textures bound. The component
 * starts disabled and is switched on and off by the ShowOutlineEffect and HideOutlineEffect
 * messages or the static helpers, which find the instance on Camera.main. Disabling destroys the
 * helper cameras, textures and material, and the next OnPreCull rebuilds them.
 */
using Cyrivan;
using Cyrivan.MessageSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnorex.OutLineNs
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class OutLineEffectCtr : MonoBehaviour
    {
        /// <summary>
        /// Sent to the shader as _Color on every blit.
        /// </summary>
        public Color outlineColor
        {
            get { return _outlineColor; }
            set
            {
                _outlineColor = value;
            }
        }

        /// <summary>
        /// Sent to the shader as _Distance on every blit.
        /// </summary>
        public float sampleDistance
        {
            get { return _sampleDistance; } set
            {
                _sampleDistance = value;
            }
        }

        [SerializeField] Color _outlineColor = Color.red;
        [SerializeField] float _sampleDistance = 2f;
        [SerializeField] Shader outlineShader;
        Material _material;

        Camera sourceCam;
        Camera renderCam;
        Camera cullCam;
        RenderTexture renderTex;
        RenderTexture cullTex;

        /// <summary>
        /// When true, SetupCam re-copies the source camera settings every frame instead of only
        /// when a helper camera has no target texture.
        /// </summary>
        [SerializeField]
        private bool updateSetUp = false;

        [SerializeField]
        private LayerMask selectMask;
        [SerializeField]
        private LayerMask cullMask;
        [Header("Debug")]
        [SerializeField]
        private Color selectedColor = Color.blue;
        [SerializeField]
        private Color cullColor = Color.green;
        /// <summary>
        /// When true, ShowOutline also registers the player's actor, with isCull set.
        /// </summary>
        [SerializeField]
        private bool autoRemovePlayer = true;

        /// <summary>
        /// Outlined objects, filled by AddOutLine without duplicates and emptied by HideOutline.
        /// </summary>
        List<OutLine> outlineList;


        /// <summary>
        /// Screen size seen by the last Update; both start at 0, so the first Update always toggles
        /// the component.
        /// </summary>
        private int mLastResolutionX;

        private int mLastResolutionY;

        /// <summary>
        /// Instance cached by the OutLineEffect getter.
        /// </summary>
        private static OutLineEffectCtr outLineEffect;

        void Awake()
        {
            outlineList = new List<OutLine>();
            // Subscribing here rather than in OnEnable lets the messages reach the component while
            // it is disabled.
            MessageManager.Instance.Subscribe("ShowOutlineEffect", ShowOutline);
            MessageManager.Instance.Subscribe("HideOutlineEffect", HideOutline);
            // Nothing renders until ShowOutline enables the component.
            enabled = false;
        }

        void Update()
        {
            // OnDisable destroys the textures, so the next OnPreCull recreates them at the new
            // pixel size.
            if (Screen.width != mLastResolutionX || Screen.height != mLastResolutionY)
            {
                enabled = false; //关闭推出OnDisable
                enabled = true; //启用调用OnEnable
            }


            mLastResolutionX = Screen.width;
            mLastResolutionY = Screen.height;
        }

        /// <summary>
        /// Finds or creates the named hidden child camera and creates the texture at the source
        /// camera's pixel size with a 16-bit depth buffer if it is missing. render is passed by ref
        /// so the caller's field keeps the new texture.
        /// </summary>
        Camera SetupCam(ref RenderTexture render, Camera camera, string camName)
        {
            if (camera == null)
            {
                Transform t = transform.Find(camName);

                if (t == null)
                {
                    GameObject go = new GameObject(camName);
                    t = go.transform;
                    go.hideFlags = HideFlags.HideAndDontSave;
                    go.transform.SetParent(transform);
                }
                else
                {
                    camera = t.GetComponent<Camera>();
                }
                if (camera == null)
                {
                    camera = t.gameObject.AddComponent<Camera>();
                }
            }

            if (render == null)
            {
                render = new RenderTexture(sourceCam.pixelWidth, sourceCam.pixelHeight, 16, RenderTextureFormat.Default);
            }

            if (camera.targetTexture == null || updateSetUp)
            {

                // The helper camera inherits the source view, then clears to transparent black so
                // pixels without masked objects stay zero.
                camera.CopyFrom(sourceCam);
                camera.renderingPath = RenderingPath.Forward;
                camera.backgroundColor = new Color(0, 0, 0, 0);
                camera.clearFlags = CameraClearFlags.SolidColor;
                camera.rect = new Rect(0, 0, 1, 1);
                camera.enabled = true;

                camera.targetTexture = render;
                camera.depthTextureMode = DepthTextureMode.Depth;

                // As a child of this transform, a zero local position puts the helper at the
                // source camera's position.
                camera.transform.localPosition = Vector3.zero;
            }
            return camera;
        }

        /// <summary>
        /// Runs before this camera culls, so both mask textures are filled before OnRenderImage
        /// reads them.
        /// </summary>
        void OnPreCull()
        {
            if (sourceCam == null)
            {
                sourceCam = gameObject.GetComponent<Camera>();
            }

            renderCam = SetupCam(ref renderTex, renderCam, "OutLineRenderCam");
            cullCam = SetupCam(ref cullTex, cullCam, "OutLineCullCam");

            // CopyFrom runs only at setup, so the field of view and clip planes are synced every
            // frame to follow changes on the source camera.
            renderCam.fieldOfView = sourceCam.fieldOfView;
            cullCam.fieldOfView = sourceCam.fieldOfView;

            renderCam.nearClipPlane = sourceCam.nearClipPlane;
            cullCam.nearClipPlane = sourceCam.nearClipPlane;

            renderCam.farClipPlane = sourceCam.farClipPlane;
            cullCam.farClipPlane = sourceCam.farClipPlane;

            if (outlineShader == null)
            {
                enabled = false;
            }

            if (_material == null)
            {
                _material = new Material(outlineShader);
                _material.hideFlags = HideFlags.HideAndDontSave;
            }

            // A non-cull object and its children go to layer 27, a cull object to layer 28; a null
            // entry is removed and the method returns at once.
            for (int i = 0; i < outlineList.Count; i++)
            {
                if (outlineList [i] == null)
                {
                    outlineList.RemoveAt(i);
                    return;
                }
                else
                {
                    if (!outlineList [i].isCull)
                    {
                        GameUtils.SetAllChildLayer(outlineList [i].transform, 27,true);
                    }
                    else
                    {
                        GameUtils.SetAllChildLayer(outlineList [i].transform, 28,true);
                    }
                }
            }

            // The cull pass renders before the select pass; each texture is bound to the material
            // right after its render.
            cullCam.cullingMask = cullMask;
            cullCam.Render();
            _material.SetTexture("_CullTex", cullTex);

            renderCam.cullingMask = selectMask;
            renderCam.Render();
            _material.SetTexture("_MaskTex", renderTex);


            // Puts each object back on the layer recorded when its OutLine was added, before the
            // main camera culls the scene.
            for (int i = 0; i < outlineList.Count; i++)
            {
                GameUtils.SetAllChildLayer(outlineList [i].transform, outlineList [i].GetLayer,true);
            }
        }

        /// <summary>
        /// _material is created in OnPreCull, which runs before this.
        /// </summary>
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {

            _material.SetColor("_SelectColor", selectedColor);
            _material.SetColor("_CullColor", cullColor);

            _material.SetFloat("_Distance", _sampleDistance);
            _material.SetColor("_Color", _outlineColor);

            Graphics.Blit(source, destination, _material);
        }

        /// <summary>
        /// Destroyed objects compare equal to null, so SetupCam and OnPreCull recreate them on the
        /// next frame.
        /// </summary>
        void OnDisable()
        {
            if (cullCam != null)
                DestroyImmediate(cullCam.gameObject);
            if (renderCam != null)
                DestroyImmediate(renderCam.gameObject);

            DestroyImmediate(renderTex);
            DestroyImmediate(cullTex);
            DestroyImmediate(_material);
        }

        /// <summary>
        /// Also drops the message subscriptions made in Awake.
        /// </summary>
        void OnDestroy()
        {
            OnDisable();
            MessageManager.Instance.Unsubscribe("ShowOutlineEffect", ShowOutline);
            MessageManager.Instance.Unsubscribe("HideOutlineEffect", HideOutline);
        }

        static public void ShowOutline(object[] objs = null)
        {
            OutLineEffect.enabled = true;
            if (OutLineEffect.autoRemovePlayer)
            {

                OutLineEffectCtr.AddOutLine(Cyrivan.ModuleNs.Module<Cyrivan.Player>.Self.actor.gameObject, true);
            }
        }

        /// <summary>
        /// Only empties the list; the OutLine components stay on their objects.
        /// </summary>
        static public void HideOutline(object[] objs = null)
        {
            OutLineEffect.outlineList.Clear();
            OutLineEffect.enabled = false;
        }

        /// <summary>
        /// Looks up the component on Camera.main once and caches it; returns null if there is no
        /// main camera or no component, and every static helper dereferences it.
        /// </summary>
        static private OutLineEffectCtr OutLineEffect
        {
            get
            {
                if (outLineEffect == null && Camera.main != null && Camera.main.gameObject != null)
                {
                    outLineEffect = Camera.main.gameObject.GetComponent<OutLineEffectCtr>();
                }
                return outLineEffect;
            }
        }

        /// <summary>
        /// An existing OutLine keeps its earlier layer and isCull; the argument applies only to a
        /// newly added one. AddComponent runs the new component's OnEnable, which calls back in
        /// here, and the Contains check stops a second list entry.
        /// </summary>
        static public void AddOutLine(GameObject obj, bool isCull)
        {
            if (obj == null)
            {
                return;
            }
            OutLine ol = obj.GetComponent<OutLine>();
            if (ol == null)
            {
                ol = obj.AddComponent<OutLine>();
                ol.defaultLayer = obj.layer;
                ol.isCull = isCull;

            }
            if (!OutLineEffect.outlineList.Contains(ol))
            {
                OutLineEffect.outlineList.Add(ol);
            }
        }

        /// <summary>
        /// Removes the object's OutLine from the list and destroys it; the destroyed component's
        /// OnDisable calls back in here but no longer finds it listed.
        /// </summary>
        static public void Remove(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            OutLine ol = obj.GetComponent<OutLine>();
            if (ol != null)
            {
                if (OutLineEffect.outlineList.Contains(ol))
                {
                    OutLineEffect.outlineList.Remove(ol);
                    if (ol != null)
                    {
                        GameObject.Destroy(ol);
                    }
                }
            }
            // Removing the last object, or calling with an empty list, hides the effect and
            // disables the controller.
            if (OutLineEffect.outlineList.Count == 0)
            {
                OutLineEffect.outlineList.Clear();
                HideOutline();
            }
        }


    }
}
