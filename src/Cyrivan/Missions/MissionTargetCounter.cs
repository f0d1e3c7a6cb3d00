/*
 * Tracks per-id counters that other code advances by calling OnCounterChanged, since StartTrace
 * hooks no event. ParseArgs picks one ';'-separated alternative, builds the required list from it,
 * and mirrors that list in progress with zero counts. The objective can be submitted once every
 * progress count reaches its required count, and progress is saved after the base fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.Missions
{
	public class MissionTargetCounter : MissionTargetBase
	{
		public List<IdCount> progress;


		public MissionTargetCounter()
		{
			mType = MissionTargetType.Counter;
		}
		public MissionTargetCounter(Mission mission, int targetId, int title, int description, string argsStr)
			: base(mission, targetId, MissionTargetType.Counter, title, description, argsStr)
		{}

		public override void ParseArgs(string argsStr)
		{
			//此处随机一个，以后拓展再设置难点
			string[] size = argsStr.Split(';');
			// Each alternative is a full comma list and one is chosen uniformly; for example,
			// "1_2;3_4" gives one of two requirement sets.
			string roundStr = size[new System.Random().Next(size.Length)];
			base.ParseArgs(roundStr);
			//重做完成参数
			progress = new List<IdCount>();
			foreach (IdCount p in generalArgs)
			{
				// progress holds the same ids in the same order as generalArgs, each starting at
				// 0.
				progress.Add(new IdCount(p.id, 0));
			}
		}
        
		/// <summary>
		/// 开始进行追踪
		/// </summary>
		public override void StartTrace()
		{
			//需要的调用转向counter调用
		}

		/// <summary>
		/// 结束追踪
		/// </summary>
		public override void EndTrace()
		{
			//需要的调用转向counter调用
			base.EndTrace();
		}

		public void OnCounterChanged(int transId, bool isAdd = true)
		{
			IdCount pro = progress.Find(it => it.id == transId);
			IdCount normal = generalArgs.Find(it => it.id == transId);
			// Ids that are not in progress are ignored. Once a part is full, further increments
			// do nothing, but decrements still apply.
			if (pro != null && (!isAdd || pro.count < normal.count))
			{
				if (isAdd)
				{
					pro.count++;
				}
				else
				{
					// A decrement at zero returns before the recheck, so no refresh is dispatched.
					if (pro.count == 0)
						return;
					pro.count--;
				}
				bool oldCanSubmit = canSubmit;
				// Example: with required 3 and progress 2, an increment makes 3, the check turns
				// true, and an icon is added.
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
		/// 获取当前进度
		/// </summary>
		/// <returns></returns>
		public override List<IdCount> GetCurState()
		{
			return progress;
		}
		/// <summary>
		/// 检测目标是否可以提交
		/// </summary>
		/// <returns></returns>
		public override bool CheckTargetCanSubmit()
		{
			// Every required id must have reached its count; with no requirements the result is
			// true.
			foreach (IdCount ic in generalArgs)
			{
				IdCount p = progress.Find(it => it.id == ic.id);
				if (p.count < ic.count)
					return false;
			}
			return true;
		}
        
		/// <summary>
		/// Returns true when the progress for this id has reached the required count.
		/// </summary>
		public override bool CheckPartFinish(int id)
		{
			IdCount icp = progress.Find(it => it.id == id);
			IdCount icg = generalArgs.Find(it => it.id == id);
			if (icp.count < icg.count)
			{
				return false;
			}
			return true;
		}

		public override void Serialize(System.IO.BinaryWriter w)
		{
			base.Serialize(w);
			w.Write(progress.Count);
			for (int i = 0; i < progress.Count; i++)
			{
				w.Write(progress[i].id);
				w.Write(progress[i].count);
			}
		}
		public override void Deserialize(System.IO.BinaryReader r)
		{
			base.Deserialize(r);
			// Saved counts are read from the stream instead of being rebuilt from generalArgs.
			this.progress = new List<IdCount>();
			int length = r.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				this.progress.Add(new IdCount(r.ReadInt32(), r.ReadInt32()));
			}
		}
	}
}
