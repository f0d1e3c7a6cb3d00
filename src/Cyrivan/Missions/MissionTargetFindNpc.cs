/*
 * An objective finished by meeting NPCs. ParseArgs picks one ';'-separated alternative of npc ids
 * and builds a zero-count progress list. InitIcon marks each NPC with running icons, and
 * FinishFindNpc, called from outside, fills that NPC's progress and removes its icon.
 * CheckTargetCanSubmit reads completion from progress, and progress is saved after the base
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.Missions
{
	public class MissionTargetFindNpc : MissionTargetBase
	{
		public List<IdCount> progress;//此处暂时只支持单个NPC

		public MissionTargetFindNpc()
		{
			mType = MissionTargetType.FindNPC;
		}
		public MissionTargetFindNpc(Mission mission, int targetId, int title, int description, string argsStr)
			: base(mission, targetId, MissionTargetType.FindNPC, title, description, argsStr)
		{

		}

		public override void ParseArgs(string argsStr)
		{
			//此处随机一个，以后拓展再设置难点
			string[] size = argsStr.Split(';');
			// One alternative is chosen at random, the same way as in the counter target.
			string roundStr = size[new System.Random().Next(size.Length)];
			base.ParseArgs(roundStr);
			//重做完成参数
			progress = new List<IdCount>();
			foreach (IdCount p in generalArgs)
			{
				progress.Add(new IdCount(p.id, 0));
			}
		}
        
		public override void InitIcon()
		{
			foreach (IdCount p in generalArgs)
			{
				// Adds one running icon at the NPC for each unit of its required count. Unlike the
				// base version, it neither recomputes canSubmit nor dispatches a refresh.
				for (int i = 0; i < p.count; i++)
				{
					MissionManager.GetInstance.AddRunningMissionIcon(mission, p.id);
				}
			}
		}
        
		/// <summary>
		/// 开始进行追踪
		/// </summary>
		public override void StartTrace()
		{
		}

		/// <summary>
		/// 结束追踪
		/// </summary>
		public override void EndTrace()
		{
			foreach (IdCount p in generalArgs)
			{
				// Removes one running icon per listed NPC, then the base removes the icon at
				// submitNpc.
				MissionManager.GetInstance.RemoveRunningMissionIcon(mission, p.id);
			}
			base.EndTrace();
		}

		public void FinishFindNpc(int npcId)
		{
			IdCount pro = progress.Find(it => it.id == npcId);
			IdCount normal = generalArgs.Find(it => it.id == npcId);
			if (pro != null && normal != null && pro.count < normal.count)
			{
				// One call completes the NPC whatever its required count. Later calls for the same
				// id do nothing because the count check fails. canSubmit is not updated here.
				pro.count = normal.count;
				MissionManager.GetInstance.RemoveRunningMissionIcon(mission, pro.id);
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
			foreach (IdCount ic in generalArgs)
			{
				IdCount p = progress.Find(it => it.id == ic.id);
				if (p.count < ic.count)
					return false;
			}
			return true;
		}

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
			this.progress = new List<IdCount>();
			int length = r.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				this.progress.Add(new IdCount(r.ReadInt32(), r.ReadInt32()));
			}
		}
	}
}
