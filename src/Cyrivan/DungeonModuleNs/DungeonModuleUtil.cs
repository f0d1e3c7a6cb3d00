/*
 * Instantiates treasure-box prefabs loaded from Resources, parents them under one shared root and
 * fills in their item data. Both CreateTreasure overloads run the same steps. They differ only in
 * where position and rotation come from: a Transform, or a position plus Euler angles. Each
 * returns null when the path is empty, when the prefab can't be loaded, or when the instance lacks
 * an ItemBox.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ItemBoxNs;

namespace Cyrivan.DungeonModuleNs
{
    public static class DungeonModuleUtil
    {
        /// <summary>
        /// Shared parent for every box created here. It is built on first use. Unity reports
        /// destroyed objects as null, so the root is rebuilt if it has been destroyed.
        /// </summary>
        static Transform mItemBoxRoot;

        public static ItemBox CreateTreasure(Transform point, string prefabPath, int dropID, bool playActorAnim)
        {
            if (string.IsNullOrEmpty(prefabPath))
                return null;

            GameObject itemBoxPrefab = Resources.Load<GameObject>(prefabPath);

            if (itemBoxPrefab == null)
                return null;

            GameObject itemBoxGO = GameObject.Instantiate(itemBoxPrefab);

            if (mItemBoxRoot == null)
            {
                mItemBoxRoot = new GameObject("ItemBox").transform;
                mItemBoxRoot.parent = TransRoot.self.transform;
                mItemBoxRoot.localPosition = Vector3.zero;
            }

            // The box is parented before it is positioned. The later position and rotation writes
            // are in world space, so the parent's transform does not offset the box.
            itemBoxGO.transform.parent = mItemBoxRoot;

            ItemBox itemBox = itemBoxGO.GetComponent<ItemBox>();

            if (itemBox == null)
                return null;

            //初始化道具数据
            itemBox.name = itemBox.name + "_a";
            itemBox.path = prefabPath;
            itemBox.SetItems(dropID, playActorAnim);
            // gamePos keeps the spawn position apart from the box's live transform.
            itemBox.gamePos = point.position;

            //设置宝箱在场景中的位置

            itemBox.transform.position = point.position;
            itemBox.transform.rotation = point.rotation;

            return itemBox;
        }

        public static ItemBox CreateTreasure(Vector3 pos, Vector3 rot, string prefabPath, int dropID, bool playActorAnim)
        {
            if (string.IsNullOrEmpty(prefabPath))
                return null;

            GameObject itemBoxPrefab = Resources.Load<GameObject>(prefabPath);

            if (itemBoxPrefab == null)
                return null;

            GameObject itemBoxGO = GameObject.Instantiate(itemBoxPrefab);

            if (mItemBoxRoot == null)
            {
                mItemBoxRoot = new GameObject("ItemBox").transform;
                mItemBoxRoot.parent = TransRoot.self.transform;
                mItemBoxRoot.localPosition = Vector3.zero;
            }

            itemBoxGO.transform.parent = mItemBoxRoot;

            ItemBox itemBox = itemBoxGO.GetComponent<ItemBox>();

            if (itemBox == null)
                return null;

            //初始化道具数据
            itemBox.name = itemBox.name + "_a";
            itemBox.path = prefabPath;
            itemBox.SetItems(dropID, playActorAnim);
            itemBox.gamePos = pos;

            //设置宝箱在场景中的位置

            itemBox.transform.position = pos;
            itemBox.transform.eulerAngles = rot;

            return itemBox;
        }
    }
}
