/*
 * Runs the player's treasure-reveal aim mode. Entering it pushes an over-the-shoulder camera and
 * an input solution and plays an expanding projector pulse. It then spawns preview markers for the
 * nearest treasure and portal-entry points and hands them to the UI. When the UI reports a chosen
 * target, a selection marker is created and kept in a list capped at maxAimCount, with the oldest
 * dropped first. Exiting pops the camera and input, destroys the preview markers and stops the
 * pulse. Markers remove themselves from both lists through the destroy callbacks given to them
 * here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Cyrivan;
using Fenbemex;
using Cyrivan.ModuleNs;
using Cyrivan.TreasureRevealerNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.ScenarioNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.UISystemNs;

namespace Cyrivan.TreasureRevealerNs
{
	public class TreasureRevealer : MonoBehaviour
	{
		/// <summary>
		/// Pairs a reveal point with the marker object spawned for it. Both marker lists below hold
		/// these.
		/// </summary>
		public class ItemMetaData
		{
			public Transform Arrow { get; set; }
			public TreasureRevealerItem TreasureRevealerItem { get; set; }
			public RevealLightPoint revealPoint { get; set; }
		}
		
		/// <summary>
		/// Set in Awake. The last instance to wake replaces any earlier one.
		/// </summary>
		private static TreasureRevealer mInstance;
		
		public float arrowDistance = 3;
		public float detectRadius = 10f;
		/// <summary>
		/// Points farther than this from the player are dropped before ranking.
		/// </summary>
		public float maxDistance = 20f;
		/// <summary>
		/// Limits how many ranked points get a preview marker in each refresh.
		/// </summary>
		public int hightlightCount = 3;
		/// <summary>
		/// Limits how many selections are kept. With 1, each new choice destroys the previous
		/// selection marker.
		/// </summary>
		public int maxAimCount = 1;
		
		/// <summary>
		/// Prefab for treasure points. templatePortal is used for every other point type.
		/// </summary>
		public GameObject template;
		public GameObject templatePortal;
		
		/// <summary>
		/// The live projector pulse, destroyed by AimMode after its animation or by ExitAimMode.
		/// </summary>
		GameObject mCacheProjectionGO;
		
		private ITreasureRevealerUI mTreasureRevealerUI;
		
		/// <summary>
		/// Markers the user has chosen, oldest first.
		/// </summary>
		private List<ItemMetaData> mSelectionItemDataList;
		/// <summary>
		/// Preview markers from the latest refresh; this same list object is handed to the UI.
		/// </summary>
		private List<ItemMetaData> mAimModeItemDataList;
		
		/// <summary>
		/// Loaded in Awake. If it is null, AimMode ends before spawning the pulse or refreshing
		/// markers.
		/// </summary>
		private GameObject projection;
		
		/// <summary>
		/// Counts EnterAimMode calls not yet matched by ExitAimMode. OnDestroy exits aim mode only
		/// when it is positive.
		/// </summary>
		private int mAimModeDepth;
		
		public static TreasureRevealer Instance
		{
			get{ return mInstance; }
		}
		
		public List<ItemMetaData> SelectionItemDataList
		{
			get{ return mSelectionItemDataList; }
		}
		
		void Awake()
		{
			projection = Resources.Load<GameObject>("TreasureRevealer/Step1_Projection");
			
			mInstance = this;
			mSelectionItemDataList = new List<ItemMetaData>();
			mAimModeItemDataList = new List<ItemMetaData>();
			
			var instances = ReflectionHelper.GetExecutingAssemblyInterfacesAndCreate<ITreasureRevealerUI>();
			// Takes the first created UI that is not the empty one.
			mTreasureRevealerUI = instances.FirstOrDefault(m=>!(m is EmptyTreasureRelvealerUI));
			if(mTreasureRevealerUI == null)
			{
				mTreasureRevealerUI = new EmptyTreasureRelvealerUI();
			}
			
			// Routes UI choices into OnGetTargetCBMethod. SetTreasureRevealerUI repeats this
			// wiring for a replacement UI.
			mTreasureRevealerUI.OnGetTargetCB = OnGetTargetCBMethod;
		}
		
		void OnDestroy()
		{
			// ExitAimMode calls into both the camera manager and the input module, so these guards
			// come first.
			if(CameraManager.Instance == null)
				return;
			if(Module<InputSolutionModule>.Self == null)
				return;
			if(TreasureRevealerUICtr.Instance != null)
			{
				TreasureRevealerUICtr.Instance.Exit();
			}
			if(mAimModeDepth > 0)
				ExitAimMode();
		}
		
		public void SetTreasureRevealerUI(ITreasureRevealerUI treasureRevealerUI)
		{
			// Installing a UI also starts aim mode. Each call therefore needs a matching
			// ExitAimMode to pop the camera and input again.
			mTreasureRevealerUI = treasureRevealerUI;
			mTreasureRevealerUI.OnGetTargetCB = OnGetTargetCBMethod;
			EnterAimMode();
		}
		
		public void ExitAimMode()
		{
			CameraManager.Instance.PopStackActiveController();
			
			Module<InputSolutionModule>.Self.Pop();
			if(mAimModeDepth > 0)
				mAimModeDepth--;
			
			Debug.Log("ExitAimMode");
			for(int i = 0; i < mAimModeItemDataList.Count; i++)
			{
				// Destroy takes effect at the end of the frame, so the markers' removal callbacks
				// do not shrink this list while the loop walks it.
				Destroy(mAimModeItemDataList[i].TreasureRevealerItem.gameObject);
			}
			
			// Halts a pending AimMode so it cannot refresh markers after exit.
			StopAllCoroutines();
			if(mCacheProjectionGO != null)
			{
				Destroy(mCacheProjectionGO);
			}
		}
		
		// Private
		private void EnterAimMode()
		{
			// Camera controller driven by mouse input and focused on the player's actor.
			CameraManager.Instance.PushStackActiveController("AcrossShoulderCamera", true, new BaseMouseInputCameraArg
			                                                 {
				InputSource = MouseInputSource.Instance
			                                                 },
			                                                 new CameraFocusArg
			                                                 {
				FocusTransform = Module<Player>.Self.actor.transform
			                                                 });
			mAimModeDepth++;
			StartCoroutine(AimMode());
		}
		
		IEnumerator AimMode()
		{
			// StartCoroutine runs up to the first yield before returning, so this push happens
			// inside EnterAimMode and pairs with the Pop in ExitAimMode.
			Module<InputSolutionModule>.Self.Push(SolutionType.Releaver);
			
			// Timeline: pulse spawned at 0.4 s, markers refreshed 0.6 s later, pulse destroyed 1.4
			// s after that, about 2.4 s in total.
			yield return new WaitForSeconds(0.4f);
			
			if(projection == null)
				yield break;
			
			mCacheProjectionGO = Instantiate(projection);	
			
			mCacheProjectionGO.transform.position = Module<Player>.Self.GamePos;
			// Raised 2 units above the player's position.
			mCacheProjectionGO.transform.position += new Vector3(0, 2f, 0);
			
			var projector = mCacheProjectionGO.GetComponent<Projector>();
			var projectorMaterial = projector.material;
			
			projectorMaterial.SetColor("_Color", new Color(1, 0.843137f, 0.1843137f));
			
			// The projector widens to orthographic size 100 over 2.3 s, while its colour fades to
			// black over 1.5 s after a 0.5 s delay.
			Go.to(projector, 2.3f, new GoTweenConfig().setEaseType(GoEaseType.SineOut).floatProp("orthographicSize", 100f));
			Go.to(projectorMaterial, 1.5f, new GoTweenConfig().setDelay(0.5f).materialColor(Color.black, "_Color") );
			
			yield return new WaitForSeconds(0.6f);
			
			RefreshTreasureRevealerItem();
			
			yield return new WaitForSeconds(1.4f);
			
			Destroy(mCacheProjectionGO);
		}
		
		/// <summary>
		/// Builds a new Selection marker for the chosen point. Only target.revealPoint is used, so
		/// the preview marker stays separate.
		/// </summary>
		void OnGetTargetCBMethod(ItemMetaData target)
		{
			TreasureRevealerItem item;
			if(target.revealPoint.type == LightPointType.Treasure)
			{
				item = Instantiate(template).GetComponent<TreasureRevealerItem>();
			}
			else
			{
				item = Instantiate(templatePortal).GetComponent<TreasureRevealerItem>();
			}
			
			// The callback drops the entry when the marker is destroyed, including when its point
			// disappears.
			item.Init(target.revealPoint, TreasureRevealerItem.ModeEnum.Selection, self=>
			          {
				mSelectionItemDataList.RemoveAll(m=>m.TreasureRevealerItem == self);
			});
			
			// Evicts the oldest selection when the list is full. With maxAimCount 1 and one kept
			// item, Count 1 >= 1 removes index 0 before the add, so one item remains.
			if(mSelectionItemDataList.Count >= maxAimCount)
			{
				Destroy(mSelectionItemDataList[0].TreasureRevealerItem.gameObject);
				mSelectionItemDataList.RemoveAt(0);
			}
			
			mSelectionItemDataList.Add(new ItemMetaData { revealPoint = target.revealPoint, TreasureRevealerItem = item });
		}
		
		[ContextMenu("Manual Selection Treasure")]
		void ManualSelectionTreasure()
		{
			// Inspector shortcut: selects the first preview whose point still has a transform.
			var target = mAimModeItemDataList.FirstOrDefault(m=>m.revealPoint.transf != null);
			if(target != null)
				OnGetTargetCBMethod(target);
		}
		
		void RefreshTreasureRevealerItem()
		{
			mAimModeItemDataList.Clear();
			
			var allInRadius = new List<RevealLightPoint>();
			
			// Both lookups use the current generation scenario name, and either may return null.
			var treasures = Module<VoxelDungeonManager>.Self.GetItemPoint(Module<ScenarioModule>.Self.CurScenarioNameForGeneration);
			var portals = Module<VoxelDungeonManager>.Self.GetDynamicPortalEnterPoint(Module<ScenarioModule>.Self.CurScenarioNameForGeneration);
			// Nothing to show when both are null; a single null list is skipped below.
			if( treasures == null && portals == null )
				return;
			
			if(treasures != null)
				treasures.RemoveAll(m=> m == null || Vector3.Distance(Module<Player>.Self.GamePos, m.transform.position) > maxDistance);
			if(portals != null)
				portals.RemoveAll(m=> m == null || Vector3.Distance(Module<Player>.Self.GamePos, m.transform.position) > maxDistance);
			
			if(treasures != null)
			foreach(var value in treasures)
			{
				allInRadius.Add(new RevealLightPoint(value, LightPointType.Treasure));
			}
			
			if(portals != null)
			foreach(var value in portals)
			{
				allInRadius.Add(new RevealLightPoint(value, LightPointType.PortalEnter));
			}
			
			// Ranks nearest and most in view first, so the loop below keeps the top
			// hightlightCount.
			allInRadius.Sort(RevealerComparison);
			
			for(int i=0;i<allInRadius.Count; i++)
			{
				// For example, with 5 candidates and hightlightCount 3, only indices 0 to 2 get
				// markers.
				if(i >= hightlightCount)
					break;
				var target = allInRadius[i];

				TreasureRevealerItem item;
				if(target.type == LightPointType.Treasure)
				{
					item = Instantiate(template).GetComponent<TreasureRevealerItem>();
				}
				else
				{
					item = Instantiate(templatePortal).GetComponent<TreasureRevealerItem>();
				}
				// A point that is already selected still gets a Preview object, but Init skips its
				// wave setup.
				item.Init(target, TreasureRevealerItem.ModeEnum.Preview, self=>
				          {
					mAimModeItemDataList.RemoveAll(m=>m.TreasureRevealerItem == self);
				});
				
				mAimModeItemDataList.Add(new ItemMetaData { revealPoint = target, TreasureRevealerItem = item });
			}
			
			// Later destroy callbacks keep pruning this list after the UI receives it.
			mTreasureRevealerUI.OnAim(mAimModeItemDataList);
		}
		
		/// <summary>
		/// Scores each point by its distance from the player and by the dot product of camera
		/// forward with the direction to the point. A null transform counts as infinitely far with
		/// dot 0. The two comparisons are summed. If x is nearer (-1) and more in view (-1), the
		/// result is -2. If x is nearer but less in view, the result is 0.
		/// </summary>
		int RevealerComparison(RevealLightPoint x, RevealLightPoint y)
		{
			var distanceOfX = float.MaxValue;
			var distanceOfY = float.MaxValue;
			
			var cameraDotX = 0f;
			var cameraDotY = 0f;
			
			if(x.transf != null)
			{
				distanceOfX = Vector3.Distance(Module<Player>.Self.GamePos, x.transf.position);
				cameraDotX = Vector3.Dot(Camera.main.transform.forward, (x.transf.position - Camera.main.transform.position).normalized);
			}
			if(y.transf != null)
			{
				distanceOfY = Vector3.Distance(Module<Player>.Self.GamePos, y.transf.position);
				cameraDotY = Vector3.Dot(Camera.main.transform.forward, (y.transf.position - Camera.main.transform.position).normalized);
			}
			var dis = distanceOfX.CompareTo(distanceOfY);
			var dot = cameraDotX.CompareTo(cameraDotY);
			
			return dis + (-dot);
		}
	}
}
