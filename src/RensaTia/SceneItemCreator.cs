/*
 * Defines three scene-item types: a creator item whose only extra saved field is creatorId, its
 * save record, and a mark. The mark spawns a configured scene item through SceneItemManager when
 * the player has at least one of the required item in the bag.
 */
using System.IO;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
	public class SceneItemCreatorItem : SceneItem
	{
		public SceneItemCreatorItemData MyData
		{
			get
			{
				return data as SceneItemCreatorItemData;
			}
			set
			{
				data = value;
			}
		}

		public override SceneItemData GenData()
		{
			MyData = new SceneItemCreatorItemData();
			MyData.InitBaseData(this);
			return data;
		}

		/// <summary>
		/// Reads and writes MyData directly, so a record must already be set by GenData or by
		/// loading.
		/// </summary>
		public int CreatorId
		{
			get
			{
				return MyData.creatorId;
			}
			set
			{
				MyData.creatorId = value;
			}
		}

		/// <summary>
		/// A bus stop opens the transport map, its own stop marked (its map entry).
		/// </summary>
		public override void DoSceneItemAction()
		{
			if (Type == SceneItemType.BusStop)
			{
				Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("TransportMap", new object[] { GetComponent<SceneItemTransfer_IMap>() });
			}
		}
	}
	public class SceneItemCreatorItemData : SceneItemData
	{
		public int creatorId;

		public override void Serialize(BinaryWriter w)
		{
			base.Serialize(w);
			w.Write(creatorId);
		}

		public override void Deserialize(BinaryReader r, int version)
		{
			base.Deserialize(r, version);
			creatorId = r.ReadInt32();
		}
	}
	public class SceneItemCreatorMark : SceneItem
	{
		public int createItemId;

		public string createItemModel;

		public SceneItemType createItemType;

		public int Not_Enough_Material_Trans;

		public override void DoSceneItemAction()
		{
			// A count of 0 shows the warning text from Not_Enough_Material_Trans; any positive
			// count creates the item.
			if (Module<Player>.Self.bag.GetItemCount(createItemId) <= 0)
			{
				Singleton<Cyrivan.TipsNs.TipsMgr>.Instance.Send(TextMgr.GetStr(Not_Enough_Material_Trans), Cyrivan.TipsType.System, SystemTipType.warning);
			}
			else
			{
				CreateItem(Module<Player>.Self.actor);
			}
		}

		/// <summary>
		/// Passes the mark's own type, ID, scene name, position and rotation along with the
		/// configured item and the acting actor.
		/// </summary>
		public void CreateItem(Actor actor)
		{
			Module<SceneItemManager>.Self.CreateSceneItem(Type, ID, createItemType, createItemId, createItemModel, SceneName, Pos, Rot, actor);
		}

		/// <summary>
		/// Passes the same arguments as CreateItem to a different SceneItemManager method.
		/// </summary>
		public void CreateItemDirectly(Actor actor)
		{
			Module<SceneItemManager>.Self.CreateSceneItemResult(Type, ID, createItemType, createItemId, createItemModel, SceneName, Pos, Rot, actor);
		}
	}
}
