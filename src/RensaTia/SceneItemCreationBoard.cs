/*
 * A board that holds a blueprint for a creation site. It keeps two ids, both -1 when empty: the
 * creation reference id of the current blueprint and the scene-item id of the linked
 * SceneItemCreation. Their setters mirror them into MyData. SetBlueprint and InitRecordData spawn
 * the blueprint prefab under blueprintTrans, while GetBackBlueprint and RemoveBlueprint destroy it
 * and clear both ids. The board's action opens one of two UI messages, depending on whether a
 * blueprint is set.
 */
using Cyrivan;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
	public class SceneItemCreationBoard : SceneItem
	{
		[SerializeField]
		private Transform blueprintTrans;

		[SerializeField]
		private Transform buttonPoint;

		private Transform blueprintObj;

		private int connectCreationItemId = -1;

		private int creationId = -1;

		public Transform BlueprintTrans
		{
			get
			{
				return blueprintTrans;
			}
		}

		public Vector3 ButtonPos
		{
			get
			{
				// Falls back to the blueprint anchor when no separate button point is assigned.
				if (buttonPoint == null)
				{
					return blueprintTrans.position;
				}
				return buttonPoint.position;
			}
		}

		private int ConnectCreationItemId
		{
			get
			{
				return connectCreationItemId;
			}
			set
			{
				connectCreationItemId = value;
				if (MyData != null)
				{
					MyData.connectCreationItemId = value;
				}
			}
		}

		public int CreationRefId
		{
			get
			{
				return creationId;
			}
			set
			{
				creationId = value;
				if (MyData != null)
				{
					MyData.creationId = value;
				}
			}
		}

		public CreationRefData RefData
		{
			get
			{
				// With no blueprint, RefData is null, so BlueprintItemId returns -1 and
				// HasBlueprint returns false.
				if (CreationRefId == -1)
				{
					return null;
				}
				return CreationRefData.GetRefData(CreationRefId);
			}
		}

		public int BlueprintItemId
		{
			get
			{
				if (RefData == null)
				{
					return -1;
				}
				return RefData.blueprintId;
			}
		}

		public override void Awake()
		{
			base.Awake();
			Type = SceneItemType.CreationBoard;
		}

		public SceneItemCreationBoardData MyData
		{
			get
			{
				return data as SceneItemCreationBoardData;
			}
			set
			{
				data = value;
			}
		}

		public override void InitFromData(SceneItemData data)
		{
			SceneItemCreationBoardData sceneItemCreationBoardData = data as SceneItemCreationBoardData;
			if (sceneItemCreationBoardData != null)
			{
				base.InitFromData(sceneItemCreationBoardData);
				// The link id goes through its setter, which also writes MyData; creationId is
				// written to the field only.
				ConnectCreationItemId = sceneItemCreationBoardData.connectCreationItemId;
				creationId = sceneItemCreationBoardData.creationId;
				InitRecordData();
			}
			else
			{
				Debug.LogError("SceneItemCreationBoardData InitData Error!");
			}
		}

		public override SceneItemData GenData()
		{
			MyData = new SceneItemCreationBoardData();
			MyData.InitBaseData(this);
			MyData.connectCreationItemId = ConnectCreationItemId;
			MyData.creationId = creationId;
			return MyData;
		}

		/// <summary>
		/// Removes any earlier instance, then spawns the prefab for the current RefData. The
		/// instance is hidden before Destroy because Destroy only takes effect at the end of the
		/// frame.
		/// </summary>
		public void InitRecordData()
		{
			if (blueprintObj != null)
			{
				blueprintObj.gameObject.SetActive(false);
				Object.Destroy(blueprintObj.gameObject);
				blueprintObj = null;
			}
			if (RefData != null)
			{
				GameObject gameObject = GameUtils.AddChild(blueprintTrans.gameObject, RefData.blueprintPrefab);
				if (gameObject != null)
				{
					blueprintObj = gameObject.transform;
				}
				else
				{
					Debug.LogError("prefab not exist: " + RefData.blueprintPrefab);
				}
			}
		}

		public SceneItemCreation refCreation
		{
			get
			{
				if (ConnectCreationItemId == -1)
				{
					return null;
				}
				// Resolved through SceneItemManager on every access, so only the id is stored.
				return Module<SceneItemManager>.Self.GetCreationItem(ConnectCreationItemId);
			}
		}

		public bool HasBlueprint
		{
			get
			{
				return !(RefData == null);
			}
		}

		public bool IsNearPlayer
		{
			get
			{
				// True when the player is within 3 units of ButtonPos and faces the board.
				return MathUtils.CheckInsideSphere(Module<Player>.Self.GamePos, 3f, ButtonPos) && MathUtils.IsFaceToFace(Module<Player>.Self.actor.transform, base.transform);
			}
		}

		public void SetBlueprint(CreationRefData crd)
		{
			GameObject gameObject = GameUtils.AddChild(blueprintTrans.gameObject, crd.blueprintPrefab);
			if (gameObject != null)
			{
				// The id is stored only after the instance exists, so a failed spawn leaves the
				// board unchanged.
				CreationRefId = crd.id;
				blueprintObj = gameObject.transform;
				if (Module<SceneItemManager>.Self.PutOnBlueprint != null)
				{
					Module<SceneItemManager>.Self.PutOnBlueprint(crd.blueprintId);
				}
				Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect2D(17);
			}
			else
			{
				Debug.LogError("prefab not exist: " + crd.blueprintPrefab);
			}
		}

		/// <summary>
		/// Differs from RemoveBlueprint only in the sound played when an instance existed.
		/// </summary>
		public void GetBackBlueprint()
		{
			if (blueprintObj != null)
			{
				blueprintObj.gameObject.SetActive(false);
				Object.Destroy(blueprintObj.gameObject);
				blueprintObj = null;
				Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect2D(17);
			}
			DisconnectCreationItem();
			CreationRefId = -1;
		}

		public void RemoveBlueprint()
		{
			if (blueprintObj != null)
			{
				blueprintObj.gameObject.SetActive(false);
				Object.Destroy(blueprintObj.gameObject);
				blueprintObj = null;
			}
			DisconnectCreationItem();
			CreationRefId = -1;
		}

		public void ConnectCreationItem(SceneItemCreation item)
		{
			ConnectCreationItemId = item.ID;
		}

		public void DisconnectCreationItem()
		{
			ConnectCreationItemId = -1;
		}

		public override void DoSceneItemAction()
		{
			if (CreationRefId != -1)
			{
				// With a blueprint, sends the linked creation item's id; without one, it sends
				// this board's own ID.
				MessageManager.Instance.Dispatch("CreationBoardUI", new object[1] { ConnectCreationItemId }, DispatchType.IMME, 2f);
				Debug.Log("Show creationBoard!");
			}
			else
			{
				MessageManager.Instance.Dispatch("SynthesisBookForCreation", new object[1] { ID }, DispatchType.IMME, 2f);
			}
		}

		public void ShowBoardAndCreation(bool show)
		{
			if (refCreation != null)
			{
				refCreation.gameObject.SetActive(show);
			}
			base.gameObject.SetActive(show);
		}
	}
}
