using Cyrivan.ACT;

namespace Cyrivan
{
    /// <summary>
    /// The ends the actor reports when an action is over (ACTMgr.OnActionEnd gives the ended
    /// action's ACType): the drill's stroke, the axe's and the pickaxe's swing, a shot.
    /// </summary>
    public enum AnimationIndexEnum
    {
        scene_cuttree_end = ACType.Drilling,
        scene_cuttree_0 = ACType.Cutree,
        scene_stone_end = ACType.DigStone,
        shoot = ACType.Shoot,
    }
}
