/*
 * Dungeon rules as distinct bit values, 0x0001 and 0x0002, so they can be combined into a mask.
 */
namespace Cyrivan.DungeonModuleNs
{
    public enum GameRule
    {
        KillAllMonster = 0x0001,
        KillMonsterInTime = 0x0002,
    }
}
