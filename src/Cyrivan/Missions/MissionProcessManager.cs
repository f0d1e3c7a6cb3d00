using Cyrivan.Conversations;
using Cyrivan.ModuleNs;

namespace Cyrivan.Missions
{
	/// <summary>
	/// Which way a mission runs: a story script drives a script mission (its base info came from
	/// a script, and its run script takes over once it starts); a commission order is run by OrderMissionManager; the rest are under this
	/// process's control, handed in from the villager's choice menu.
	/// </summary>
	[ModuleRequire(typeof(MissionManager))]
	public class MissionProcessManager : Module<MissionProcessManager>
	{
		/// <summary>
		/// A script mission, once started, runs on in its run script (its id + StartRunDist).
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
			Module<MissionManager>.Self.OnRegisterMissionEvent += id =>
			{
				if (IsScriptMission(id))
				{
					Module<Ccc.Story>.Self.ScriptMgr.AddToLoadList(id + MissionConstants.StartRunDist);
				}
			};
		}

		public bool IsOrderMission(int instanceId)
		{
			return Module<MissionManager>.Self.GetOrderMission(instanceId) != null;
		}

		public bool IsScriptMission(int instanceId)
		{
			MissionBaseInfo mbi = Module<MissionManager>.Self.GetmissionBaseInfo(instanceId);
			return mbi != null && !mbi.IsOrder;
		}

		public bool UnderProcessControl(int instanceId)
		{
			return !IsScriptMission(instanceId);
		}

		// The one goal of a commission order.
		const int OrderTargetId = 1;

		/// <summary>
		/// An order runs with one goal: the items it asks for, handed in to its submit villager.
		/// </summary>
		public void StartOrderMission(Mission mission)
		{
			Module<OrderMissionManager>.Self.RunOrder(mission.InstanceID);
			OrderMission order = Module<MissionManager>.Self.GetOrderMission(mission.InstanceID);
			if (order != null)
			{
				Module<MissionManager>.Self.AddMissionTarget(mission.InstanceID, OrderTargetId, (int)MissionTargetType.GetItem,
					0, 0, order.itemId + "_" + order.itemCount, order.SubmitNpc);
				Module<MissionManager>.Self.SetLastTarget(mission.InstanceID, OrderTargetId, true);
			}
		}

		public void EndOrderMission(int instanceId, MissionEndResult result)
		{
			Module<OrderMissionManager>.Self.EndOrder(instanceId, result);
		}

		/// <summary>
		/// An order hands in the items of its goal.
		/// </summary>
		public bool SubmitMission(int instanceId)
		{
			if (IsOrderMission(instanceId))
			{
				Module<MissionManager>.Self.RemovePlayerItemByTarget(instanceId, OrderTargetId);
			}
			return Module<MissionManager>.Self.SubmitMission(instanceId);
		}

		/// <summary>
		/// An order's own submit dialog, else the mission's (Mission_Talk); null for none.
		/// </summary>
		public DialogOne GetSubmitTalk(int instanceId)
		{
			OrderMission order = Module<MissionManager>.Self.GetOrderMission(instanceId);
			if (order != null)
			{
				return DialogUnit.GetDialogOneFromUnitStr(order.submitDialog);
			}
			return MissionTalk.GetSubmitTalk(instanceId);
		}
	}
}
