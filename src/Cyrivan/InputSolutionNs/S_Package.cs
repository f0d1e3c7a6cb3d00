using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The bag page of the main menu: the main menu's input, and the bag's keys (PackageKeys).
    /// </summary>
    public class PackageUISolution : MainMenuUISolution
    {
        protected override void Update()
        {
            base.Update();
            PackageUI_NotMain_Solution.PackageKeys();
        }
    }

    /// <summary>
    /// A bag shown beside a store or a chest: a plain screen's input and the bag's keys.
    /// </summary>
    public class PackageUI_NotMain_Solution : UIBaseSolution
    {
        private static bool confirmBegun;

        protected override void Update()
        {
            base.Update();
            PackageKeys();
        }

        /// <summary>
        /// Confirm uses or equips the item (on its release, if it was pressed while the bag was on
        /// top), the interact key acts on it, the shortcut key starts moving it to the item bar,
        /// the rotate key sorts the bag, the fast-run key held splits a stack, the stick scrolls
        /// the item's text.
        /// </summary>
        internal static void PackageKeys()
        {
            PlayerActionModule input = Module<PlayerActionModule>.Self;
            FixedActionSet actions = input.FixedActionSet;
            if (actions.primaryConfirm.WasReleased && confirmBegun)
            {
                MessageManager.Instance.Dispatch("UIOtherPackageEquip", null);
            }
            confirmBegun = actions.primaryConfirm.IsPressed && (confirmBegun || actions.primaryConfirm.WasPressed);

            if (input.WasAcionPressed(ActionType.ActionInteract))
            {
                MessageManager.Instance.Dispatch("UIOtherPackageInteract", null);
            }

            if (input.WasAcionPressed(ActionType.ActionShortItem))
            {
                MessageManager.Instance.Dispatch("UIOtherPackageToItembar", null);
            }

            if (input.WasAcionPressed(ActionType.ActionRotateObj))
            {
                MessageManager.Instance.Dispatch("UIOtherPackageSort", null);
            }

            if (input.WasAcionPressed(ActionType.ActionFastRun))
            {
                MessageManager.Instance.Dispatch("UIOtherPackageSplitMouse", new object[] { true });
            }

            if (input.WasActionReleased(ActionType.ActionFastRun))
            {
                MessageManager.Instance.Dispatch("UIOtherPackageSplitMouse", new object[] { false });
            }

            if (actions.leftStick.Y != 0f)
            {
                MessageManager.Instance.Dispatch("UIOtherPackageInfoSlide", new object[] { new Vector2(actions.leftStick.X, actions.leftStick.Y) });
            }
        }
    }

    /// <summary>
    /// Moving an item within the bag: confirm puts it at the selected slot, Esc gives up.
    /// </summary>
    public class PackageExchangeSolution : InputSolution
    {
        protected override void Update()
        {
            FixedActionSet actions = Module<PlayerActionModule>.Self.FixedActionSet;
            if (actions.primaryConfirm.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherPackageExchange", new object[] { true });
            }
            else if (actions.globalEsc.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherPackageExchange", new object[] { false });
            }
        }
    }
}
