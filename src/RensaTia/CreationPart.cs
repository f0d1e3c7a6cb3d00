/*
 * Keeps the state of one part and mirrors it onto two models: every change goes through SetState,
 * which calls Show, so setObj is visible for Set and Preview and emptyObj for Empty and Broken.
 * The set and get-back actions check LockInteract, the held item and the state, move one item
 * between the player's bag and the part, then raise OnSetItem or OnGetBackItem. OperationState,
 * assigned from outside, decides which of the left and right operations is offered. GenSaveData
 * and InitFromSaveData carry the state through CPartsSaveData.
 */
using System;
using Cyrivan;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// One part of a creation site: empty (or broken) until the player, close to it and holding
    /// its item, sets it (the item leaves the bag); a set part can be taken back (the item
    /// returns) or replaced. The model of a set part shows, and a preview model can stand in.
    /// The site decides which operation the aimed part offers.
    /// </summary>
    public class CreationPart : MonoBehaviour
    {
        [SerializeField]
        private int partId;
        [SerializeField]
        private int nameTransId;
        [SerializeField]
        private int itemId;
        [SerializeField]
        private string materialShow = string.Empty;
        [SerializeField]
        private Transform nearestTrans;
        [SerializeField]
        private GameObject setObj;
        [SerializeField]
        private GameObject emptyObj;
        [SerializeField]
        private CPartState state = CPartState.Empty;

        public Action OnSetItem;
        public Action OnGetBackItem;

        public bool LockInteract { get; set; }

        public CPartOperation OperationState { get; set; }

        public int PartId { get { return partId; } }

        public int NameTransId { get { return nameTransId; } }

        public string MaterialShow { get { return materialShow; } }

        /// <summary>
        /// Without an assigned transform the part's own transform is used, so the distance check
        /// always has a point.
        /// </summary>
        public Transform NearestTrans { get { return nearestTrans != null ? nearestTrans : transform; } }

        /// <summary>
        /// Only a Set part with a setObj returns that model; a Preview part returns the whole
        /// object.
        /// </summary>
        public GameObject ShowGameObject { get { return HasItem && setObj != null ? setObj : gameObject; } }

        public bool HasItem { get { return state == CPartState.Set; } }

        public bool IsPreview { get { return state == CPartState.Preview; } }

        public bool CanOperateLeft
        {
            // Replace_GetBack is the one value that enables both sides; None and Show enable
            // neither.
            get { return OperationState == CPartOperation.Set || OperationState == CPartOperation.Replace_GetBack; }
        }

        public bool CanOperateRight
        {
            get { return OperationState == CPartOperation.Replace_GetBack || OperationState == CPartOperation.GetBack; }
        }

        public int OperationTextLeft
        {
            // The left text reads Replace once the part holds its item, otherwise Set.
            get { return HasItem ? SceneItemConstants.Creation_Operation_Replace_Trans : SceneItemConstants.Creation_Operation_Set_Trans; }
        }

        public int OperationTextRight
        {
            get { return SceneItemConstants.Creation_Operation_GetBack_Trans; }
        }

        void Awake()
        {
            // Applies the serialized state so the models match it before any save data arrives.
            Show();
        }

        private void Show()
        {
            if (setObj != null)
            {
                // Preview reuses the set model, so a preview shows the finished look.
                setObj.SetActive(state == CPartState.Set || state == CPartState.Preview);
            }
            if (emptyObj != null)
            {
                emptyObj.SetActive(state == CPartState.Empty || state == CPartState.Broken);
            }
        }

        private void SetState(CPartState s)
        {
            state = s;
            Show();
        }

        public CPartsSaveData GenSaveData()
        {
            return new CPartsSaveData { partId = partId, state = state };
        }

        public void InitFromSaveData(CPartsSaveData data)
        {
            SetState(data.state);
        }

        /// <summary>
        /// A part not set yet shows its preview model.
        /// </summary>
        public void SetPreview()
        {
            if (!HasItem)
            {
                SetState(CPartState.Preview);
            }
        }

        public void DoSetPreviewObj()
        {
            if (setObj != null)
            {
                setObj.SetActive(true);
            }
        }

        public bool IsInPlayerTargetArea()
        {
            // Compares squared lengths to avoid a square root: with a check distance of 2, the
            // player counts as near while sqrMagnitude is at most 4. A missing player or a locked
            // part gives false.
            return !LockInteract && Module<Player>.Self != null
                && (NearestTrans.position - Module<Player>.Self.GamePos).sqrMagnitude
                    <= SceneItemConstants.Creation_Check_Distance * SceneItemConstants.Creation_Check_Distance;
        }

        private bool HoldsItem()
        {
            ItemObject hold = Module<Player>.Self.GetHoldItem();
            // Only the item in hand counts, not the bag's contents.
            return hold != null && hold.ItemDataId == itemId;
        }

        /// <summary>
        /// Setting (or replacing) needs the part's item in hand.
        /// </summary>
        public bool CanTrySetItem()
        {
            return HoldsItem();
        }

        public bool CanTryShow()
        {
            return true;
        }

        public void DoSetAction()
        {
            if (LockInteract || !HoldsItem())
            {
                return;
            }
            if (HasItem)
            {
                // On a replace the old item goes back to the bag before the held one is taken, so
                // the bag's count of that item ends unchanged and the part stays Set.
                Module<Player>.Self.bag.AddItem(itemId, 1);
            }
            Module<Player>.Self.bag.RemoveItemHandFirst(itemId, 1);
            SetState(CPartState.Set);
            // The callback runs after SetState, so listeners already see the new state and models.
            if (OnSetItem != null)
            {
                OnSetItem();
            }
        }

        public void DoGetBackAction()
        {
            if (LockInteract || !HasItem)
            {
                return;
            }
            Module<Player>.Self.bag.AddItem(itemId, 1);
            SetState(CPartState.Empty);
            if (OnGetBackItem != null)
            {
                OnGetBackItem();
            }
        }

        /// <summary>
        /// Takes a set part back to the bag whatever the player holds (the site is abandoned).
        /// </summary>
        public void DoAbortGetBack()
        {
            // The lock is cleared first because DoGetBackAction returns early while locked;
            // getting back needs no held item.
            LockInteract = false;
            DoGetBackAction();
        }

        public void CheatDoSet()
        {
            // Skips the lock, the held item and the bag, changing only the state and raising
            // OnSetItem.
            SetState(CPartState.Set);
            if (OnSetItem != null)
            {
                OnSetItem();
            }
        }
    }
}
