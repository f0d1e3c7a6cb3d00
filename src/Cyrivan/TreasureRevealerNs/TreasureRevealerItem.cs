/*
 * A marker placed on one reveal point, drawn as a wave mesh through a shared final-pass drawer in
 * the mode chosen by Init. Preview markers fade their wave with player distance. Selection markers
 * keep a full wave, show a tip line and point the on-screen arrow at the target. Each marker
 * clones its wave materials, removes its draw task when destroyed and reports that to the owner's
 * callback. It destroys itself once its target transform is gone.
 */
using System;
using UnityEngine;
using System.Linq;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace Cyrivan.TreasureRevealerNs
{
	public class TreasureRevealerItem : MonoBehaviour
	{
		/// <summary>
		/// Shared by every marker; created on the first enable and then reused.
		/// </summary>
		private static FinalPassDrawer mFinalPassDrawer;
		
		public enum ModeEnum
		{
			Selection,
			Preview,
		}
		
		public Texture arrowTex;
		public Texture arrowInScreenTex;
		
		public Material wave1Material;
		public Material wave2Material;
		
		public MeshFilter waveMeshFilter;
		public Transform waveMeshTransform;
		
		public Transform tipLine;

		/// <summary>
		/// fade = clamp01(pow(max(0, 100 - distance) * inner, pow) * scale). For example, distance
		/// 60, inner 0.01, pow 2 and scale 4 give 0.4² × 4 = 0.64.
		/// </summary>
		public float materialFadeScaleInner;
		public float materialFadeScale;
		public float materialFadePowScale;
		/// <summary>
		/// The last fade computed by Update.
		/// </summary>
		[Disable]
		public float materialFinalFade;
		
		private bool mEnableFade;
		/// <summary>
		/// Handle returned by AddTask in Init and passed to RemoveTask on destroy.
		/// </summary>
		private int mWaveMaskTaskHash;
		
		private Material mWave1Material;
		private Material mWave2Material;

		private ArrowGUI mArrowGUI;
		
		private Transform mTreasure;
		private ModeEnum mMode;
		private System.Action<TreasureRevealerItem> mOnDestroyCB;
		
		void OnEnable()
		{
			// Per-marker copies, so setting _Fade does not alter the shared material assets.
			mWave1Material = Instantiate(wave1Material);
			mWave2Material = Instantiate(wave2Material);
			
			mArrowGUI = new ArrowGUI();
			mArrowGUI.textureInScreen = arrowInScreenTex;
			mArrowGUI.textureOutScreen = arrowTex;
			mArrowGUI.maxDistance = 350;
			
			if(mFinalPassDrawer == null)
			{
				mFinalPassDrawer = new FinalPassDrawer();
				mFinalPassDrawer.Init();
			}
		}
		
		void OnDisable()
		{	
		}
		
		void OnGUI()
		{
			mArrowGUI.OnGUI();
		}
		
		void OnDestroy()
		{
			switch(mMode)
			{
			case ModeEnum.Selection:
				mFinalPassDrawer.RemoveTask(mWaveMaskTaskHash);
				mFinalPassDrawer.DetectCleanup();
				break;
			case ModeEnum.Preview:
				mFinalPassDrawer.RemoveTask(mWaveMaskTaskHash);
				mFinalPassDrawer.DetectCleanup();
				break;
			}
			
			if(mOnDestroyCB != null)
				mOnDestroyCB(this);
		}
		
		void Update()
		{
			mFinalPassDrawer.Update();
			
			if(Module<Player>.Self.actor== null)
				return;
			
			// The target is gone, so the marker destroys itself, which fires the owner's removal
			// callback.
			if(mTreasure == null)
			{
				Destroy(gameObject);
				return;
			}
			
			if(mEnableFade)
			{
				var distance = Mathf.Max(0, 100 - Vector3.Distance(Module<Player>.Self.GamePos, transform.position));
				var finalFade = Mathf.Pow(distance * materialFadeScaleInner, materialFadePowScale) * materialFadeScale;
				
				materialFinalFade = Mathf.Clamp01(finalFade);
				mWave1Material.SetFloat("_Fade", materialFinalFade);
				mWave2Material.SetFloat("_Fade", 0);
			}
			else
			{
				// Selection waves stay at full fade.
				mWave2Material.SetFloat("_Fade", 1);
			}
		}
		
		/// <summary>
		/// Call right after instantiation, because Update and OnDestroy rely on the target, mode
		/// and task handle set here.
		/// </summary>
		public void Init(RevealLightPoint revealPoint, ModeEnum outlineMode, Action<TreasureRevealerItem> onDestroy)
		{
			mTreasure = revealPoint.transf;
			mOnDestroyCB = onDestroy;
			mMode = outlineMode;
			transform.position = mTreasure.position;
			
			switch(outlineMode)
			{
			case ModeEnum.Preview:
				// A Preview for a point already selected stops here, leaving the wave and tip line
				// as the prefab set them.
				var find = TreasureRevealer.Instance.SelectionItemDataList.Find(m=>m.revealPoint.transf == mTreasure);
				if(find != null)
					return;
				
				mEnableFade = true;
				waveMeshTransform.gameObject.SetActive(true);
				mWaveMaskTaskHash = mFinalPassDrawer.AddTask(waveMeshFilter.sharedMesh, waveMeshTransform, mWave1Material);
				tipLine.gameObject.SetActive(false);
				break;
			case ModeEnum.Selection:
				mEnableFade = false;
				waveMeshTransform.gameObject.SetActive(true);
				mArrowGUI.target = mTreasure;
				mWaveMaskTaskHash = mFinalPassDrawer.AddTask(waveMeshFilter.sharedMesh, waveMeshTransform, mWave2Material);
				tipLine.gameObject.SetActive(true);
				break;
			}
		}
	}
}
