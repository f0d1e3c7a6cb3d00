using System.Collections.Generic;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// Keeps which trigger groups have completed a round.
    /// </summary>
    public class GearSystem : Singleton<GearSystem>
    {
        private readonly HashSet<int> triggeredGroups = new HashSet<int>();

        public void SetGroupTriggered(int groupID)
        {
            triggeredGroups.Add(groupID);
        }

        public bool CheckGroupTriggered(int groupID)
        {
            return triggeredGroups.Contains(groupID);
        }
    }
}
