/*
 * Counts kills made by the player's actor toward required counts per monster template id.
 * StartTrace subscribes to the static Actor.staticKillEvent and EndTrace unsubscribes. Because the
 * event is static, this target keeps receiving kills until EndTrace runs. Requirements and a
 * zero-count progress list come from one randomly chosen ';'-separated alternative, and progress
 * is saved after the base fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ActorNs;
namespace Cyrivan.Missions
{
	public class MissionTargetKillMonster : MissionTargetBase
	{
		public List<IdCount> progress;


		public MissionTargetKillMonster()
		{
			mType = MissionTargetType.KillMonster;
		}
		public MissionTargetKillMonster(Mission mission, int targetId, int title, int description, string argsStr)
			: base(mission, targetId, MissionTargetType.KillMonster, title, description, argsStr)
		{}

		public override void ParseArgs(string argsStr)
		{
			//此处随机一个，以后拓展再设置难点
			string[] size = argsStr.Split(';');
			// The alternative is picked at random, the same way as in the other counting targets.
			string roundStr = size[new System.Random().Next(size.Length)];
			base.ParseArgs(roundStr);
			//重做完成参数
			progress = new List<IdCount>();
			foreach (IdCount p in generalArgs)
			{
				progress.Add(new IdCount(p.id, 0));
			}
		}
        
		/// <summary>
		/// 开始进行追踪
		/// </summary>
		public override void StartTrace()
		{
			Actor.staticKillEvent += OnKillMonster;
		}

		/// <summary>
		/// 结束追踪
		/// </summary>
		public override void EndTrace()
		{
			Actor.staticKillEvent -= OnKillMonster;
			base.EndTrace();
		}

		public void OnKillMonster(KillEventArg args)
		{
			// Uses reference equality, so a kill counts only when its killer is the player's own
			// actor instance.
			if (object.ReferenceEquals( Cyrivan.ModuleNs.Module<Player>.Self.actor, args.killer))
			{
				IdCount pro = progress.Find(it => it.id == args.actor.tmpltId);
				IdCount normal = generalArgs.Find(it => it.id == args.actor.tmpltId);
				// Kills of templates not in the list are ignored, and counts stop at the required
				// number. For example, with required 2, a third kill changes nothing.
				if (pro != null && pro.count < normal.count)
				{
					pro.count++;
					bool oldCanSubmit = canSubmit;
					// When the last count is reached, the flag turns true and the submit or
					// running icon is added at submitNpc.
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
			// All required templates must reach their counts; with no requirements the result is
			// true.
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
			// Saved counts replace the zero-count list built at creation.
			this.progress = new List<IdCount>();
			int length = r.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				this.progress.Add(new IdCount(r.ReadInt32(), r.ReadInt32()));
			}
		}
	}
}
