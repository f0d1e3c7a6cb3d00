using System;
using Cyrivan.HomeNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using UnityEngine;

namespace Cyrivan.FarmNs
{
    /// <summary>
    /// The scene object of the farm building state: the state enables it, enters a mode (the farm
    /// piece to put down, by item id) and hands it what to call when the building ends or is
    /// cancelled. The cell starts where the player stands and moves a cell with each move key;
    /// confirm puts the piece there from the bag and ends. Esc cancels.
    /// </summary>
    public class FarmBuildingModeCtr : MonoBehaviour
    {
        Action onEnd;
        Action onCancel;
        CeilIndex ceil;

        public int Mode { get; private set; }

        public void EnterMode(int mode)
        {
            Mode = mode;
            Vector3 pos = Module<Player>.Self.GamePos;
            ceil = new CeilIndex(Mathf.RoundToInt(pos.x / FarmModule.CeilSize), Mathf.RoundToInt(pos.z / FarmModule.CeilSize));
        }

        public void SetCb(Action onEnd, Action onCancel)
        {
            this.onEnd = onEnd;
            this.onCancel = onCancel;
        }

        void Update()
        {
            FixedActionSet input = Module<PlayerActionModule>.Self.FixedActionSet;
            ceil.x += (input.moveRight.WasPressed ? 1 : 0) - (input.moveLeft.WasPressed ? 1 : 0);
            ceil.y += (input.moveUp.WasPressed ? 1 : 0) - (input.moveDown.WasPressed ? 1 : 0);
            if (input.primaryConfirm.WasPressed)
            {
                Put();
            }
        }

        /// <summary>
        /// Nothing happens while the bag has no such piece or the cell is taken.
        /// </summary>
        void Put()
        {
            ItemSystem.ItemObject item = Module<Player>.Self.bag.GetItemByID(Mode);
            if (item == null || Module<FarmModule>.Self.PutUnit(item, ceil, Rotation.Up) == null)
                return;
            Module<Player>.Self.bag.RemoveItem(Mode, 1, true, true);
            if (onEnd != null)
                onEnd();
            UIStateMgr.Instance.PopState();
        }

        /// <summary>
        /// Leaves building mode as cancelled.
        /// </summary>
        public void CancelAction()
        {
            if (onCancel != null)
                onCancel();
            UIStateMgr.Instance.PopState();
        }
    }
}
