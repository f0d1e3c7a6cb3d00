/*
 * On Start, generates a treasure box through the inherited Generate and keeps the result. When
 * this point is destroyed, the box is removed through ItemBox.DestroyObj if the object and its
 * component still exist.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.GearSystem;
using Cyrivan.ItemBoxNs;
using Cyrivan.ItemDropNs;

namespace Cyrivan.DungeonModuleNs
{
    [Help(help = "离开场景自动删除的宝箱点, 只用于固定场景设置")]
    public class FS_TreasureSpawnPoint : TreasureSpawnPoint
    {
        GameObject generatedBox;

        /// <summary>
        /// The ContextMenu attribute also lets Start be run from the inspector.
        /// </summary>
        [ContextMenu("Generate Treasure")]
        void Start()
        {
            generatedBox = Generate();
        }

        void OnDestroy()
        {
            if (generatedBox != null)
            {
                ItemBox itemBox = generatedBox.GetComponent<ItemBox>();

                if (itemBox != null)
                {
                    itemBox.DestroyObj();
                }
            }
        }
    }
}
