/*
 * Completes an objective when the player enters or leaves a named scene, listening to
 * ScenarioModule load events between StartTrace and EndTrace. argsStr has the form
 * "mode,sceneName", where mode 0 listens for the end of a load and mode 1 for its start.
 */
using Cyrivan.ScenarioNs;


namespace Cyrivan.Missions
{
	public class MissionTargetChangeScene : MissionTargetBase
	{
		int changeMode;//0进入 1离开
		string SceneName = System.String.Empty;
		public MissionTargetChangeScene()
		{
			mType = MissionTargetType.ChangeScene;
		}
		public MissionTargetChangeScene(Mission mission, int targetId, int title, int description, string argsStr)
			: base(mission, targetId, MissionTargetType.ChangeScene, title, description, argsStr)
		{}

		/// <summary>
		/// The base parser is not called, so generalArgs stays empty. For example, "1,Harbor" sets
		/// leave mode for scene Harbor; any mode other than 0 or 1 makes StartTrace subscribe to
		/// nothing.
		/// </summary>
		public override void ParseArgs(string args)
		{
			string[] argsArr = args.Split(',');
			changeMode = int.Parse(argsArr[0]);
			SceneName = argsArr[1];
		}
		/// <summary>
		/// 开始进行追踪
		/// </summary>
		public override void StartTrace()
		{
			if (changeMode == 0)
			{
				// Entering is checked after the load ends, against the scene loaded. Leaving is
				// checked when a load begins, against the scene being left.
				Cyrivan.ModuleNs.Module<ScenarioModule>.Self.EndLoadEventor += CheckLoadingSceneName;
			}
			else if (changeMode == 1)
			{
				Cyrivan.ModuleNs.Module<ScenarioModule>.Self.BeginLoadEventor += CheckLoadingSceneName;
			}
		}

		/// <summary>
		/// 结束追踪
		/// </summary>
		public override void EndTrace()
		{
			if (changeMode == 0)
			{
				Cyrivan.ModuleNs.Module<ScenarioModule>.Self.EndLoadEventor -= CheckLoadingSceneName;
			}
			else if (changeMode == 1)
			{
				Cyrivan.ModuleNs.Module<ScenarioModule>.Self.BeginLoadEventor -= CheckLoadingSceneName;
			}
			base.EndTrace();
		}

		public void CheckLoadingSceneName(ScenarioModule.Arg arg)
		{
			// A match only ever sets the flag to true; later loads never clear it.
			if ((changeMode == 1 ? arg.fromSceneName : arg.scenarioName) == SceneName)
			{
				SetCanSubmit(true);	
			}
		}

		public override void Serialize(System.IO.BinaryWriter w)
		{
			base.Serialize(w);
			// These fields are appended after the base fields and read back in the same order.
			w.Write(changeMode);
			w.Write(SceneName);

		}
		public override void Deserialize(System.IO.BinaryReader r)
		{
			base.Deserialize(r);
			changeMode = r.ReadInt32();
			SceneName = r.ReadString();
		}
	}
}
