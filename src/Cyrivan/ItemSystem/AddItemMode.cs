/*
 * Where an added item goes: the default placement, or forced into one container.
 */
namespace Cyrivan.ItemSystem
{
    public enum AddItemMode
    {
        Default,            //加入到背包或者物品栏
        ForceItemBar,       //强制加物品栏
        ForceBag,           //强制加背包
    }
}
