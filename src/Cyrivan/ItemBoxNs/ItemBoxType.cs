/*
 * Item box kinds, treasure or rubbish. Max is two.
 */
using UnityEngine;
using PETools;
using SkillSystem;

namespace Cyrivan.ItemBoxNs
{
    public enum ItemBoxType
    {
        Treasure, //宝箱
        Rubbish,  //垃圾
        Max
    }
}
