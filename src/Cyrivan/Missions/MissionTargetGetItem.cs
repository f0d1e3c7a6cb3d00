/*
 * An objective met by holding items in the player's bag. Requirements come from one ';'-separated
 * alternative, and completion is computed live from bag counts, so no progress list is kept or
 * serialized. While traced, bag change events trigger a recheck that updates canSubmit and the
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.Missions
{
	public class MissionTargetGetItem : MissionTargetBase
	{
		public MissionTargetGetItem()
		{
			mType = MissionTargetType.GetItem;
		}
		public MissionTargetGetItem(Mission mission, int targetId, int title, int description, string argsStr)
			: base(mission, targetId, MissionTargetType.GetItem, title, description, argsStr)
		{}

		/// <summary>
		/// With "-1", generalArgs stays the empty list, so CheckTargetCanSubmit returns true
		/// whatever the bag holds.
		/// </summary>
		public override void ParseArgs(string argsStr)
		{
			//此处参数为-1代表无条件，其他会废弃任务
			if (argsStr == "-1")
				return;
			//此处随机一个，走上一次计算出的随事件结果
			string[] size = argsStr.Split(';');
			int index;
			// mission.rewardPickIndex is reused when it falls inside the range; otherwise a random
			// index is used. For example, "A;B;C" with index 1 uses B, and with index 5 uses a
			// random entry.
			if (mission.rewardPickIndex < size.Length)
			{
				index = mission.rewardPickIndex;
			}
			else
			{
				index = new System.Random().Next(size.Length);
			}
			string roundStr = size[index];
			base.ParseArgs(roundStr);
		}
        
		/// <summary>
		/// 开始进行追踪
		/// </summary>
		public override void StartTrace()
		{
            Cyrivan.ModuleNs.Module<Player>.Self.bag.OnBagItemChange +=OnItemChange;
		}

		/// <summary>
		/// 结束追踪
		/// </summary>
		public override void EndTrace()
		{
            Cyrivan.ModuleNs.Module<Player>.Self.bag.OnBagItemChange -=OnItemChange;
			base.EndTrace();
		}

		public void OnItemChange(int id, int count)
		{
			// Only changes to a required item trigger a recheck. The count argument is unused
			// because the check reads the bag directly.
			IdCount normal = generalArgs.Find(it => it.id == id);
			if (normal != null)
			{
				bool oldCanSubmit = canSubmit;
				canSubmit = CheckTargetCanSubmit();
				if (canSubmit != oldCanSubmit)
				{
					if (canSubmit)
					{
						if (isLastTarget)
							MissionManager.GetInstance.AddSubmitMissionIcon(mission, submitNpc);
						else
							MissionManager.GetInstance.AddRunningMissionIcon(mission, submitNpc);
					}
					else
					{
						if (isLastTarget)
							MissionManager.GetInstance.RemoveSubmitMissionIcon(mission, submitNpc);
						else
							MissionManager.GetInstance.RemoveRunningMissionIcon(mission, submitNpc);
					}
				}
				MissionManager.GetInstance.DispatcherMissionTargetRefresh();
			}
		}
        
		/// <summary>
		/// 检测目标是否可以提交
		/// </summary>
		/// <returns></returns>
		public override bool CheckTargetCanSubmit()
		{
			foreach (IdCount ic in generalArgs)
			{
				// Compares bag counts against required counts; with no requirements the result is
				// true.
				if ( Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItemCount(ic.id) < ic.count)
					return false;
			}
			return true;
		}

		public override bool CheckPartFinish(int id)
		{
			IdCount icg = generalArgs.Find(it => it.id == id);
			if (icg == null)
				return false;
			if ( Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItemCount(id) < icg.count)
				return false;
			return true;
		}

		public List<IdCount> GetItemInNeed()
		{
			List<IdCount> retList = new List<IdCount>();
			if (!canSubmit)//如果已经可以提交，则返回自动为空
			{
				foreach (IdCount ic in generalArgs)
				{
                    var itemCount = Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItemCount(ic.id);
                    if (itemCount < ic.count)
						{
                        // Records the shortfall; for example, needing 5 and holding 2 gives (id,
                        // 3).
                        retList.Add(new IdCount(ic.id, ic.count - itemCount));
						}
				}
			}
			return retList;
		}
	}
}
