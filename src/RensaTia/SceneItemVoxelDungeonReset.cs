using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ModuleNs;
using Fenbemex;

namespace RensaTia
{
    /// <summary>
    /// The place where the player asks for the weekly voxel dungeon to be reset; its conversation
    /// (1110) tells how many days are left until the dungeon resets by itself at the week's end.
    /// </summary>
    public class SceneItemVoxelDungeonReset : SceneItem
    {
        /// <summary>
        /// Puts the days left in the week after today into the title ({0}).
        /// </summary>
        public static void ReplaceContent(ref string title, ref List<string> choiceList)
        {
            // DayOfWeek runs 1..6 and then 0 on the week's last day.
            int perWeek = GameDateStandard.Instance.DayPerWeek;
            int dayOfWeek = Module<TimeManager>.Self.DateTime.DayOfWeek;
            int days = perWeek - (dayOfWeek == 0 ? perWeek : dayOfWeek);
            title = string.Format(title, days);
        }
    }
}
