using System;
using UnityEngine;

namespace Cyrivan.ItemBoxNs
{
    /// <summary>
    /// A box in the world that holds items: a treasure chest rolling its Item_Drop list when
    /// opened, or rubbish holding one item. Whoever keeps track of it hears when it is gone for
    /// good.
    /// </summary>
    public class ItemBox : MonoBehaviour
    {
        /// <summary>
        /// The prefab it was made from.
        /// </summary>
        public string path;

        /// <summary>
        /// Where it was put, apart from where its transform has moved.
        /// </summary>
        public Vector3 gamePos;

        /// <summary>
        /// The Item_Drop list it gives; 0 for none.
        /// </summary>
        public int dropId;

        /// <summary>
        /// The one item rubbish holds; 0 for none.
        /// </summary>
        public int itemId;

        /// <summary>
        /// Opening it plays the player's open animation.
        /// </summary>
        public bool playActorAnim;

        public event Action<GameObject> OnRealDestroy;

        public void SetItems(int dropId, bool playActorAnim)
        {
            this.dropId = dropId;
            this.playActorAnim = playActorAnim;
        }

        public void DestroyObj()
        {
            if (OnRealDestroy != null)
                OnRealDestroy(gameObject);
            Destroy(gameObject);
        }
    }
}
