/*
 * An objective with no logic of its own: it uses the base parsing, and since the base check
 * returns the stored flag, it becomes submittable only through SetCanSubmit.
 */
namespace Cyrivan.Missions
{
      public class MissionTargetNormal : MissionTargetBase
      {
            public MissionTargetNormal()
            {
                  mType = MissionTargetType.Normal;
            }
            public MissionTargetNormal(Mission mission, int targetId, int title, int description, string argsStr)
			: base(mission, targetId, MissionTargetType.Normal, title, description, argsStr)
            {}
      }
}
