/*
 * Drives a build site in the scene: a set of CreationPart slots that the player fills with items
 * until every part is set. The finished piece is then either picked up into the bag or published
 * through a conversation. Awake wires each part's set and get-back callbacks and the player
 * targeting hooks. CanExcute, registered as the target's canExecuteFun, aims at the nearest usable
 * part through GetNearestObj, and a change of aim rebuilds the button prompts that DoOperate
 * answers. The property setters mirror refId, allSet and isPreviewModel into MyData, and the part
 * record list is the same object that the save data holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Cyrivan.AudioNs;
using Cyrivan.Conversations;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using UnityEngine;
using Pelnorex.OutLineNs;

namespace RensaTia
{
	public class SceneItemCreation : SceneItem
	{
		[SerializeField]
		protected List<CreationPart> cPartList;

		[SerializeField]
		private Transform effectCreateTransfrom;

		[SerializeField]
		private Transform effectFinishTransfrom;

		[SerializeField]
		private Transform effectResetTransfrom;

		[SerializeField]
		private Transform getBackButton;

		/// <summary>
		/// -1 means no reference data; the RefId setter calls InitRefDataRelated only for values of
		/// 0 or more.
		/// </summary>
		private int refId = -1;

		private bool allSet;

		/// <summary>
		/// Holds one record per part, built in Awake and replaced by the loaded list; GenData hands
		/// this same list object to the save data.
		/// </summary>
		private List<CPartsSaveData> partsDataList = new List<CPartsSaveData>();

		private bool isPreviewModel;

		/// <summary>
		/// The part the player is aiming at; set it only through CurAimTarget so that the prompts
		/// refresh.
		/// </summary>
		private CreationPart curAimTarget;

		/// <summary>
		/// Records that this object turned the outline on, so OnTargetAimed(false) hides it only in
		/// that case.
		/// </summary>
		private bool isLastTargeted;

		/// <summary>
		/// Raised with (refId, ID) when the finished piece is published or picked up.
		/// </summary>
		public event Action<int, int> PublishEvent;

		public event Action<int, int> PickupEvent;

		/// <summary>
		/// The setter mirrors the value into MyData when a record exists; InitFromData and GenData
		/// write the field directly.
		/// </summary>
		private bool AllSet
		{
			get
			{
				return allSet;
			}
			set
			{
				allSet = value;
				if (MyData != null)
				{
					MyData.allSet = value;
				}
			}
		}

		public int RefId
		{
			get
			{
				return refId;
			}
			set
			{
				refId = value;
				if (MyData != null)
				{
					MyData.refId = value;
				}
				if (refId >= 0)
				{
					InitRefDataRelated();
				}
			}
		}

		public bool IsPreviewModel
		{
			get
			{
				return isPreviewModel;
			}
			set
			{
				isPreviewModel = value;
				if (MyData != null)
				{
					MyData.isPreviewModel = value;
				}
			}
		}

		/// <summary>
		/// Looked up from refId on every access; FinishType and PickupItemId read through it, so
		/// they need a valid refId.
		/// </summary>
		public CreationRefData RefData
		{
			get
			{
				return CreationRefData.GetRefData(refId);
			}
		}

		public CreationFinishType FinishType
		{
			get
			{
				return RefData.finishType;
			}
		}

		public int PickupItemId
		{
			get
			{
				return RefData.itemId;
			}
		}

		/// <summary>
		/// Captures each part's initial state before any load, so a new site saves one record per
		/// part.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			Type = SceneItemType.Creation;
			foreach (CreationPart cPart in cPartList)
			{
				partsDataList.Add(cPart.GenSaveData());
				cPart.OnSetItem = OnSetItem;
				cPart.OnGetBackItem = OnGetBackItem;
			}
			// LockParts clears this callback and UnLockParts sets it back.
			m_playerTargetBase.canExecuteFun = CanExcute;
			m_playerTargetBase.OnActiveChange += OnTargetAimed;
			if (PlayerTargetMulti == null)
			{
				Debug.LogError("need PlayerTargetMultiAction!");
			}
			else
			{
				PlayerTargetMulti.TriggerEvent += DoOperate;
			}
			// Re-runs the aim whenever the held item changes; OnDestroy removes this handler.
			Module<Player>.Self.HoldItemChangedEvent += RefreshAimedPart;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Removes the handler only while the player module still exists.
			if (Module<Player>.Self != null)
			{
				Module<Player>.Self.HoldItemChangedEvent -= RefreshAimedPart;
			}
		}

		public void InitRefDataRelated()
		{
			if (FinishType == CreationFinishType.Pickup)
			{
				SetPlayerTargetDescription(SceneItemConstants.Creation_Pickup_Tip_Trans);
			}
			else if (FinishType == CreationFinishType.Publish)
			{
				SetPlayerTargetDescription(SceneItemConstants.Creation_Publish_Tip_Trans);
			}
		}

		private void InitAllPartsData()
		{
			foreach (CPartsSaveData partsData in partsDataList)
			{
				// Loaded records are matched to parts by PartId, so their order does not matter; a
				// record with no matching part is skipped, and a part with no record keeps its
				// state.
				CreationPart creationPart = cPartList.Find((CreationPart it) => it.PartId == partsData.partId);
				if (creationPart != null)
				{
					creationPart.InitFromSaveData(partsData);
				}
			}
		}

		public SceneItemCreationData MyData
		{
			get
			{
				return data as SceneItemCreationData;
			}
			set
			{
				data = value;
			}
		}

		public override void InitFromData(SceneItemData data)
		{
			SceneItemCreationData sceneItemCreationData = data as SceneItemCreationData;
			if (sceneItemCreationData != null)
			{
				base.InitFromData(sceneItemCreationData);
				refId = sceneItemCreationData.refId;
				if (refId >= 0)
				{
					InitRefDataRelated();
				}
				allSet = sceneItemCreationData.allSet;
				partsDataList = sceneItemCreationData.partDataList;
				isPreviewModel = sceneItemCreationData.isPreviewModel;
				// Registers the loaded site with the creation factory manager.
				Module<Cyrivan.CreationFactory.CreationFactoryManager>.Self.JoinCreation(this);
				InitAllPartsData();
				// A site restored as finished gets the targeting half of LockParts: no aim
				// callback and no aimed part. The parts' LockInteract flag is left unchanged.
				if (allSet)
				{
					m_playerTargetBase.canExecuteFun = null;
					CurAimTarget = null;
				}
			}
			else
			{
				Debug.LogError("SceneItemBrokenStuffData InitData Error!");
			}
		}

		public override SceneItemData GenData()
		{
			// Creates a new record on each call and keeps it as data, so later property setters
			// write into this new record.
			MyData = new SceneItemCreationData();
			MyData.InitBaseData(this);
			MyData.refId = refId;
			MyData.allSet = allSet;
			MyData.partDataList = partsDataList;
			MyData.isPreviewModel = isPreviewModel;
			return MyData;
		}

		public void SetPreviewModel(bool set)
		{
			IsPreviewModel = set;
			foreach (CreationPart cPart in cPartList)
			{
				cPart.SetPreview();
			}
		}

		public void RefreshPreviewShow(float progress)
		{
			// The prefix of parts to show scales with progress: 10 parts at 0.35 gives floor(3.5)
			// = 3. Progress 0 is raised to 1 so at least the first part shows.
			int num = Mathf.FloorToInt((float)cPartList.Count * progress);
			if (num == 0)
			{
				num = 1;
			}
			for (int i = 0; i < num; i++)
			{
				if (cPartList[i].IsPreview)
				{
					cPartList[i].DoSetPreviewObj();
				}
			}
		}

		public CreationPart GetNearestObj()
		{
			// A preview model offers no part to aim at.
			if (isPreviewModel)
			{
				return null;
			}
			CreationPart creationPart = null;
			List<CreationPart> list = cPartList.FindAll((CreationPart it) => it.IsInPlayerTargetArea());
			if (list == null || list.Count == 0)
			{
				return null;
			}
			// First pass: the nearest part that can take or swap an item. Its OperationState
			// becomes Set if the part is empty, or Replace_GetBack if it is filled.
			foreach (CreationPart item in list)
			{
				if (item.CanTrySetItem())
				{
					if (creationPart == null)
					{
						creationPart = item;
					}
					else if (MathUtils.IsNearerPos(Module<Player>.Self.GamePos, item.NearestTrans.position, creationPart.NearestTrans.position))
					{
						creationPart = item;
					}
				}
			}
			if (creationPart != null)
			{
				if (!creationPart.HasItem)
				{
					creationPart.OperationState = CPartOperation.Set;
				}
				else
				{
					creationPart.OperationState = CPartOperation.Replace_GetBack;
				}
			}
			// Only when no part can take an item does this fall back to the nearest part that can
			// show. The state becomes Show if the part is empty, or GetBack if it is filled.
			if (creationPart == null)
			{
				foreach (CreationPart item2 in list)
				{
					if (item2.CanTryShow())
					{
						if (creationPart == null)
						{
							creationPart = item2;
						}
						else if (MathUtils.IsNearerPos(Module<Player>.Self.GamePos, item2.NearestTrans.position, creationPart.NearestTrans.position))
						{
							creationPart = item2;
						}
					}
				}
				if (creationPart != null)
				{
					if (!creationPart.HasItem)
					{
						creationPart.OperationState = CPartOperation.Show;
					}
					else
					{
						creationPart.OperationState = CPartOperation.GetBack;
					}
				}
			}
			return creationPart;
		}

		private CreationPart CurAimTarget
		{
			get
			{
				return curAimTarget;
			}
			set
			{
				// Refreshes only on a real change, so repeated polling that returns the same part
				// does not rebuild the prompts.
				if (curAimTarget != value)
				{
					curAimTarget = value;
					RefreshToolTips();
				}
			}
		}

		/// <summary>
		/// Reports the distance from the aimed part to the player as the weight; a part at (3,0,4)
		/// with the player at the origin gives 5. Returns false when there is no part or no player
		/// actor.
		/// </summary>
		private bool CanExcute(out float weight)
		{
			weight = 0f;
			CurAimTarget = GetNearestObj();
			if (CurAimTarget == null)
			{
				return false;
			}
			if (Module<Player>.Self == null || Module<Player>.Self.actor == null)
			{
				return false;
			}
			Vector3 vector = CurAimTarget.transform.position - Module<Player>.Self.GamePos;
			float magnitude = vector.magnitude;
			weight = magnitude;
			return true;
		}

		/// <summary>
		/// Outlines the aimed part's ShowGameObject, or the whole site when nothing is aimed.
		/// </summary>
		public void OnTargetAimed(bool show)
		{
			if (show)
			{
				if (CurAimTarget != null)
				{
					isLastTargeted = true;
					OutLineEffectCtr.HideOutline(null);
					OutLineEffectCtr.AddOutLine(CurAimTarget.ShowGameObject, false);
					OutLineEffectCtr.ShowOutline(null);
				}
				else
				{
					isLastTargeted = true;
					OutLineEffectCtr.HideOutline(null);
					OutLineEffectCtr.AddOutLine(base.gameObject, false);
					OutLineEffectCtr.ShowOutline(null);
				}
			}
			else if (isLastTargeted)
			{
				isLastTargeted = false;
				OutLineEffectCtr.HideOutline(null);
			}
		}

		/// <summary>
		/// The left operation is bound to ActionAttack and the right to ActionRoll; DoOperate maps
		/// these back to DoSetAction and DoGetBackAction. A finished site with no aimed part gets
		/// one Interact prompt anchored at getBackButton.
		/// </summary>
		public void RefreshToolTips()
		{
			if (PlayerTargetMulti == null)
			{
				Debug.LogError("need PlayerTargetMultiAction!");
				return;
			}
			PlayerTargetMulti.ClearAction();
			if (CurAimTarget != null)
			{
				if (CurAimTarget.CanOperateLeft)
				{
					PlayerTargetMulti.SetAction(ActionType.ActionAttack, CurAimTarget.OperationTextLeft);
				}
				if (CurAimTarget.CanOperateRight)
				{
					PlayerTargetMulti.SetAction(ActionType.ActionRoll, CurAimTarget.OperationTextRight);
				}
				PlayerTargetMulti.buttonPoint = CurAimTarget.NearestTrans;
			}
			else if (AllSet)
			{
				if (FinishType == CreationFinishType.Pickup)
				{
					PlayerTargetMulti.SetAction(ActionType.ActionInteract, SceneItemConstants.Creation_Pickup_Tip_Trans);
				}
				else if (FinishType == CreationFinishType.Publish)
				{
					PlayerTargetMulti.SetAction(ActionType.ActionInteract, SceneItemConstants.Creation_Publish_Tip_Trans);
				}
				PlayerTargetMulti.buttonPoint = getBackButton;
			}
			// Resyncs the outline with the target's current active state after the prompts change.
			OnTargetAimed(m_playerTargetBase.IsActive);
		}

		public void RefreshAimedPart()
		{
			CurAimTarget = GetNearestObj();
			// Called explicitly because the CurAimTarget setter skips the refresh when the same
			// part stays aimed but its state changed.
			RefreshToolTips();
		}

		public void DoOperate(ActionType actionType)
		{
			if (actionType == ActionType.ActionAttack)
			{
				if (CurAimTarget != null)
				{
					CurAimTarget.DoSetAction();
					// Setting or taking back an item changes the part's state, so the aim and the
					// prompts are recomputed.
					RefreshAimedPart();
				}
			}
			else if (actionType == ActionType.ActionRoll)
			{
				if (CurAimTarget != null)
				{
					CurAimTarget.DoGetBackAction();
					RefreshAimedPart();
				}
			}
			else if (actionType == ActionType.ActionInteract)
			{
				DoSceneItemAction();
			}
		}

		private void OnSetItem()
		{
			// AllSet starts true and is cleared at the first empty part; with 4 parts and one
			// empty, it ends false and only the plain sound plays.
			AllSet = true;
			foreach (CreationPart cPart in cPartList)
			{
				if (!cPart.HasItem)
				{
					AllSet = false;
					break;
				}
			}
			if (AllSet)
			{
				StartCoroutine(DelayFinishSet());
			}
			else
			{
				Module<AudioModule>.Self.PlayEffect2D(17);
			}
		}

		private void OnGetBackItem()
		{
			Module<AudioModule>.Self.PlayEffect2D(17);
		}

		private IEnumerator DelayFinishSet()
		{
			// Locks the parts before the effect. Toggling the effect object off and then on
			// restarts it, and interaction stays off for 2 seconds.
			LockParts();
			if (effectFinishTransfrom != null)
			{
				effectFinishTransfrom.gameObject.SetActive(false);
				effectFinishTransfrom.gameObject.SetActive(true);
			}
			Module<AudioModule>.Self.PlayEffect2D(52083);
			SetInteract(false);
			yield return new WaitForSeconds(2f);
			SetInteract(true);
		}

		private IEnumerator DelayReset()
		{
			if (effectResetTransfrom != null)
			{
				effectResetTransfrom.gameObject.SetActive(false);
				effectResetTransfrom.gameObject.SetActive(true);
			}
			// The reverse of DelayFinishSet: the parts unlock only after the 1 second wait.
			SetInteract(false);
			yield return new WaitForSeconds(1f);
			SetInteract(true);
			UnLockParts();
		}

		private void LockParts()
		{
			foreach (CreationPart cPart in cPartList)
			{
				cPart.LockInteract = true;
			}
			m_playerTargetBase.canExecuteFun = null;
			// Clearing the aim goes through the setter, so RefreshToolTips shows the finished-site
			// prompt.
			CurAimTarget = null;
		}

		private void UnLockParts()
		{
			foreach (CreationPart cPart in cPartList)
			{
				cPart.LockInteract = false;
			}
			m_playerTargetBase.canExecuteFun = CanExcute;
		}

		public override void DoSceneItemAction()
		{
			// Does nothing until every part is set.
			if (AllSet)
			{
				if (FinishType == CreationFinishType.Pickup)
				{
					// After the "Sow" animation, a task waits 0.57 seconds. It then adds one
					// PickupItemId to the bag, deletes this scene item and raises PickupEvent.
					Module<Player>.Self.actor.TryDoAction(ACType.Animation, ACTAnimationPara.Construct("Sow", delegate
					{
						Singleton<TaskRunner>.Instance.RunTask(delegate
						{
							Module<Player>.Self.bag.AddItem(PickupItemId, 1);
							Module<SceneItemManager>.Self.DeleteSceneItem(Type, ID);
							if (PickupEvent != null)
							{
								PickupEvent(refId, ID);
							}
							else
							{
								Debug.LogError(string.Format("PickupEvent is null! {0},{1}", refId, ID));
							}
						}, 0.57f);
					}, null, false));
				}
				else if (FinishType == CreationFinishType.Publish)
				{
					DialogOne dialogOne = new DialogOne();
					dialogOne.AddData(new DialogIdData(365, DialogIdType.Segment));
					// Queues the conversation under id 557, the same id that OnSelected checks.
					Module<ConversationManager>.Self.AddConversationToCache(dialogOne, null, false, 557, -1, true);
					// This handler is removed only when OnSelected gets a choice event from
					// conversation 557.
					Module<ConversationManager>.Self.Eventor += OnSelected;
				}
				else
				{
					Debug.LogError("CreationFinishType error: Id=" + refId + ", finishType=" + FinishType);
				}
			}
		}

		public void OnSelected(ConversationManager.Args args)
		{
			if (args.type == ConversationManager.Args.EType.Choice && args.curCId == 557)
			{
				Module<ConversationManager>.Self.Eventor -= OnSelected;
				// Choice 0 takes the site down, as a pickup does, and publishes; choice 1 clears
				// AllSet and unlocks the parts after the reset effect. Any other index does nothing.
				switch (args.SelectIndex)
				{
				case 0:
					Module<SceneItemManager>.Self.DeleteSceneItem(Type, ID);
					if (PublishEvent != null)
					{
						PublishEvent(refId, ID);
					}
					break;
				case 1:
					AllSet = false;
					StartCoroutine(DelayReset());
					break;
				}
			}
		}

		public CreationStateDesc SetStateInfo(CreationStateDesc desc)
		{
			// The three lists are index-aligned with cPartList, so entry i of each describes part
			// i.
			desc.name = RefData.name;
			desc.path = RefData.lineDraft;
			desc.partNameList = new List<int>();
			desc.materialList = new List<string>();
			desc.stateList = new List<bool>();
			foreach (CreationPart cPart in cPartList)
			{
				desc.partNameList.Add(cPart.NameTransId);
				desc.materialList.Add(cPart.MaterialShow);
				desc.stateList.Add(cPart.HasItem);
			}
			return desc;
		}

		public void GetBackAllParts()
		{
			// Unlocks the parts and restores the aim callback, then asks every part to return its
			// item.
			UnLockParts();
			foreach (CreationPart cPart in cPartList)
			{
				cPart.DoAbortGetBack();
			}
		}

		public void CheatFinish()
		{
			// Sets every part through CheatDoSet; any follow-up through OnSetItem depends on
			// CreationPart.
			foreach (CreationPart cPart in cPartList)
			{
				cPart.CheatDoSet();
			}
		}
	}
}
