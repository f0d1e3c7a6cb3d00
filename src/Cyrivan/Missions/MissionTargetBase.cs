/*
 * Models one objective of a Mission: it holds configuration ids and an argument string, tracks
 * whether the objective can be submitted, and keeps the MissionManager's icons in step with that
 * flag. A subclass parses argsStr in ParseArgs, hooks game events in StartTrace, rechecks
 * CheckTargetCanSubmit when those events fire, and unhooks in EndTrace. When canSubmit flips, the
 * submit icon (for the last target) or the running icon (otherwise) is added or removed at
 * submitNpc. Serialize and Deserialize use one field order, and subclasses append their own fields
 * after the base ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Cyrivan.Missions
{
	public abstract class MissionTargetBase
	{
		public MissionTargetType mType;
		public int				 targetId;
		public bool				 isLastTarget;
		public int				 title;
		public int				 description;
		public string			 argsStr;
		/// <summary>
		/// Starts as an empty list, so a subclass whose ParseArgs skips the base parsing still has
		/// a non-null list.
		/// </summary>
		public List<IdCount>	 generalArgs = new List<IdCount>();

		//动态属性
		public int				 submitNpc = -1;
		/// <summary>
		/// Setting this field directly skips the icon handling done in InitIcon, SetCanSubmit and
		/// the subclass event handlers.
		/// </summary>
		public bool				 canSubmit;
		public MissionTargetState	state;
		public Mission				mission;

		public MissionTargetBase()
		{
		}

		public MissionTargetBase(Mission mission, int targetId
			, MissionTargetType type, int title, int description
			, string argsStr)
		{
			// mission is assigned before ParseArgs runs because some subclass parsers read
			// mission.rewardPickIndex.
			this.mission	= mission;
			this.targetId	= targetId;
			this.mType		= type;
			this.title		= title;
			this.description= description;
			this.argsStr	= argsStr;
			state = MissionTargetState.Running;
			ParseArgs(this.argsStr);
		}

		/// <summary>
		/// 解析目标参数，请继承的在这里初始化相关条件，主要服务于判断该条目是否已完成条件，如果canSubmit没有实质性改变，那么后面的InitIcon不用重新写
		/// </summary>
		public virtual void ParseArgs(string argsStr)
		{
			//解析默认参数（主要是处理意图与参数达成的条件）
			string[] size = argsStr.Split(',');
			// The list is replaced, not appended to, so parsing again drops earlier entries. For
			// example, "1001_3,1002_5" yields two entries, each built by IdCount from one piece
			// with '_' as the separator.
			generalArgs = new List<IdCount>();
			foreach (string roundStr in size)
			{
				generalArgs.Add(new IdCount(roundStr, '_'));
			}
		}

		/// <summary>
		/// 得到标题
		/// </summary>
		public string GetTitle()
		{
			return TextMgr.GetStr(title);
		}

		/// <summary>
		/// 得到描述
		/// </summary>
		public string GetDescription()
		{
			return TextMgr.GetStr(description);
		}

		public virtual void InitIcon()
		{
			bool oldCanSubmit = canSubmit;
			// An icon is added or removed only when the flag changes, so repeated calls do not
			// stack icons. The refresh is dispatched in either case.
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

		/// <summary>
		/// 开始进行追踪
		/// </summary>
		public virtual void StartTrace()
		{
		}

		/// <summary>
		/// 结束追踪
		/// </summary>
		public virtual void EndTrace()
		{
			if (isLastTarget)
				MissionManager.GetInstance.RemoveSubmitMissionIcon(mission, submitNpc);
			else
				MissionManager.GetInstance.RemoveRunningMissionIcon(mission, submitNpc);
		}

		public virtual bool CheckPartFinish(int id)
		{
			return false;
		}

		/// <summary>
		/// 获取任务目标列表
		/// </summary>
		/// <returns></returns>
		public virtual List<IdCount> GetTargetList()
		{
			return generalArgs;
		}

		/// <summary>
		/// 获取当前进度
		/// </summary>
		/// <returns></returns>
		public virtual List<IdCount> GetCurState()
		{
			return null;
		}

		/// <summary>
		/// 检测目标是否可以提交
		/// </summary>
		/// <returns></returns>
		public virtual bool CheckTargetCanSubmit()
		{
			// The base check only echoes the stored flag, so targets that don't override it change
			// state only through SetCanSubmit.
			return canSubmit;
		}

		/// <summary>
		/// 设置是否可以提交
		/// </summary>
		/// <param name="canSubmit"></param>
		public virtual void SetCanSubmit(bool canSubmit)
		{
			bool temp = this.canSubmit;
			this.canSubmit = canSubmit;
			if (temp != this.canSubmit)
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
		}

		public virtual void SetLastTarget(bool isLast)
		{
			bool oldIsLast = isLastTarget;
			isLastTarget = isLast;
			// Icons exist only while canSubmit is true, so the swap is needed only then. For
			// example, becoming the last target moves the icon at submitNpc from the running set
			// to the submit set.
			if (canSubmit && oldIsLast != isLastTarget)
			{
				if (isLastTarget)
				{
					MissionManager.GetInstance.RemoveRunningMissionIcon(mission, submitNpc);
					MissionManager.GetInstance.AddSubmitMissionIcon(mission, submitNpc);
				}
				else
				{
					MissionManager.GetInstance.RemoveSubmitMissionIcon(mission, submitNpc);
					MissionManager.GetInstance.AddRunningMissionIcon(mission, submitNpc);
				}
			}
		}

		/// <summary>
		/// mType and mission are not written; Deserialize must read the fields back in exactly this
		/// order.
		/// </summary>
		public virtual void Serialize(BinaryWriter w)
		{
			w.Write(targetId);
			w.Write(isLastTarget);
			w.Write(title);
			w.Write(description);
			w.Write(argsStr);
			w.Write(canSubmit);
			w.Write((int)state);
			w.Write(generalArgs.Count);
			for (int i = 0; i < generalArgs.Count; i++)
			{
				w.Write(generalArgs[i].id);
				w.Write(generalArgs[i].count);
			}
			w.Write(submitNpc);
		}


		public virtual void Deserialize(BinaryReader r)
		{
			targetId		= r.ReadInt32();
			isLastTarget	= r.ReadBoolean();
			title			= r.ReadInt32();
			description		= r.ReadInt32();
			argsStr			= r.ReadString();
			canSubmit		= r.ReadBoolean();
			state			= (MissionTargetState)r.ReadInt32();
			// generalArgs is restored from the stream instead of reparsing argsStr, so an
			// alternative picked at random at creation is kept.
			generalArgs = new List<IdCount>();
			var size = r.ReadInt32();
			for (int i = 0; i < size; ++i)
			{
				generalArgs.Add(new IdCount(r.ReadInt32(), r.ReadInt32()));
			}
			submitNpc		= r.ReadInt32();
		}
	}
}
