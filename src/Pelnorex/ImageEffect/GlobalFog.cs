/*
 * Renders a camera-wide depth fog that blends four colors across a distance range, as an
 * opaque-stage image effect. Start readies the camera's depth texture, then each OnRenderImage
 * pushes the sea-ground values as shader globals, fills a lazily created material with the fog
 * settings and camera frustum vectors, and blits the source through it.
 */
using System;
using UnityEngine;

namespace Pelnorex.ImageEffect{
	[ExecuteInEditMode, RequireComponent(typeof(Camera))]
	public class  GlobalFog : MonoBehaviour{
        [Header("Color Range")]
        [SerializeField]
        public Color nearColor;
        [SerializeField]
        public Color midColor;
        [SerializeField]
        public Color midColor2;
        [SerializeField]
        public Color farColor;

        [Header("Setting")]
        [SerializeField]
        public float startDistance = 10;
        [SerializeField]
        public float endDistance = 1000;
        [Range(0, 1),SerializeField]
        public float midPosition = 0.5f;
        [Range(0, 1), SerializeField]
        public float midPosition2 = 0.5f;

        [SerializeField]
        private Shader shader;

        public float _SeaGroundNearClip = 60f;
        public float _SeaGroundFarBound = 1900f;
        public float _SeaGroundNearHOfs = -4;
        public float _SeaGroundFarHOfs = 0;

        private Material mat;
		private Camera cam;
		
		/// <summary>
		/// Without a shader the component switches itself off, so OnRenderImage never runs and
		/// never builds a material from a null shader.
		/// </summary>
		private void Start () {
			if (shader == null) {
				enabled = false;
				return;
			}
			
			cam = GetComponent<Camera>();
			cam.clearFlags = CameraClearFlags.Depth;
			// The fog shader reads scene depth, so the depth texture flag is OR-ed in without
			// clearing any other requested modes.
			cam.depthTextureMode |= DepthTextureMode.Depth;
        }
		
		/// <summary>
		/// Unity runs this effect after opaque geometry and before transparent objects.
		/// </summary>
		[ImageEffectOpaque]
		private void OnRenderImage (RenderTexture source, RenderTexture destination) {
			// Set as globals rather than on the material, so any shader in the scene can read
			// them.
			Shader.SetGlobalFloat("_SeaGroundNearClip", _SeaGroundNearClip);
			Shader.SetGlobalFloat("_SeaGroundFarBound", _SeaGroundFarBound);
			Shader.SetGlobalFloat("_SeaGroundNearHOfs", _SeaGroundNearHOfs);
            Shader.SetGlobalFloat("_SeaGroundFarHOfs", _SeaGroundFarHOfs);
			if(mat == null){
				mat = new Material(shader);
				// DontSave keeps the runtime material out of saved scenes in edit mode.
				mat.hideFlags = HideFlags.DontSave;
			}
            mat.SetFloat("_FogStartDistance", startDistance);
			mat.SetFloat("_FogEndDistance", endDistance);
			mat.SetFloat("_FogMidPosition", midPosition);
            mat.SetFloat("_FogMidPosition2", midPosition2);
            mat.SetColor("_FogStartColor", nearColor);
			mat.SetColor("_FogMidColor", midColor);
            mat.SetColor("_FogMidColor2", midColor2);
            mat.SetColor("_FogEndColor", farColor);

            mat.SetTexture ("_MainTex", source);
			
			// Full far-plane height: at 60° FOV and far clip 1000, h = tan(30°)·1000·2 ≈ 1155.
			float h = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * cam.farClipPlane * 2;
			Vector3 cx = h * cam.aspect * cam.transform.right;
			Vector3 cy = h * cam.transform.up;
			// cz points from the camera to the far plane's bottom-left corner, so a screen point
			// (u, v) in 0..1 lies at cz + u·cx + v·cy.
			Vector3 cz = cam.transform.forward * cam.farClipPlane - (cx + cy) * 0.5f;
			mat.SetVector("_CamViewX", cx);
			mat.SetVector("_CamViewY", cy);
			mat.SetVector("_CamViewZ", cz);
			
			Graphics.Blit(source, destination, mat);
		}
	}
}
