using UnityEngine;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.ItemDropNs
{
    /// <summary>
    /// A stack of items (or coins) lying in the world. Once pickable and the player comes within
    /// pickDistance it flies to the player (ItemPickFollow) and goes into the bag; with auto
    /// disappear on it is removed after its time runs out.
    /// </summary>
    public class ItemDrop : MonoBehaviour
    {
        public int money;
        public float pickDistance = 3f;
        public string sceneName;

        bool pickable = true;
        bool autoDisappear;
        float disappearTime;

        public ItemObject Item { get; set; }

        public int ItemID
        {
            get { return Item == null ? 0 : Item.ItemDataId; }
        }

        public void SetAutoDisappear(bool auto, float time = 60f)
        {
            autoDisappear = auto;
            disappearTime = time;
        }

        public void SetPickable(bool pickable)
        {
            this.pickable = pickable;
        }

        /// <summary>
        /// Puts the coins or the stack into the player's bag.
        /// </summary>
        public void FetchItem()
        {
            if (money != 0)
                Module<Player>.Self.bag.ChangeMoney(money);
            else if (Item != null)
                Module<Player>.Self.bag.AddItem(Item);
        }

        void Update()
        {
            if (autoDisappear)
            {
                disappearTime -= Time.deltaTime;
                if (disappearTime <= 0f)
                {
                    Module<ItemDropManager>.Self.DestroyDropItem(this);
                    return;
                }
            }
            if (!pickable || Module<Player>.Self == null || Module<Player>.Self.actor == null || GetComponent<ItemPickFollow>() != null)
                return;
            if (Vector3.Distance(transform.position, Module<Player>.Self.GamePos) < pickDistance)
            {
                autoDisappear = false;
                gameObject.AddComponent<ItemPickFollow>().target = Module<Player>.Self.actor.transform;
            }
        }
    }
}
