/*
 * Plain data holders linking icons to a mission, an NPC or a scene item; the last two don't
 * inherit.
 */
using UnityEngine;

namespace Cyrivan.Missions
{
	public abstract class MissionIconBaseObject	
    {
		public int missionId;
		public MissionIconType type;
    }

	public class MissionIconNpc
    {
        public int npcId;
	}

	public class MissionIconSceneItem
	{
		public int si_id;
		public RensaTia.SceneItemType si_type;
	}
}
