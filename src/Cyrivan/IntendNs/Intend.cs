using Cyrivan.AimSystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.IntendNs
{
    /// <summary>
    /// What the held item is for, and so what the attack button does with it: with nothing to aim
    /// at it attacks, a seed is planted, a drill, axe or pickaxe works in strokes while the button
    /// is held, and the other tools (hoe, watering) cast the item's skill. ApplyFilter points the
    /// aim system at the item's kind of target.
    /// </summary>
    public class Intend
    {
        public FilterType Filter { get; private set; }

        public Intend(FilterType filter)
        {
            Filter = filter;
        }

        public void ApplyFilter()
        {
            Module<AimSystem>.Self.SetFilter(Filter);
        }

        public bool DoAction(ActionType type)
        {
            if (type != ActionType.ActionAttack)
            {
                return false;
            }

            Player player = Module<Player>.Self;
            switch (Filter)
            {
                case FilterType.NoTarget:
                    return player.Attack(null);
                case FilterType.Plant:
                    return player.Planting(null);
                case FilterType.Voxel:
                case FilterType.Tree:
                case FilterType.Stone:
                    player.TickHoldItem();
                    return player.HoldItemIsWorking();
                default:
                    return player.CastSkill(null);
            }
        }

        public void TickAction(ActionType type)
        {
            if (type != ActionType.ActionAttack)
            {
                return;
            }

            if (Filter == FilterType.Voxel || Filter == FilterType.Tree || Filter == FilterType.Stone)
            {
                Module<Player>.Self.TickHoldItem();
            }
        }
    }
}
