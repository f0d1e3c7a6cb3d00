/*
 * Holds the player's input actions: a rebindable action set, a fixed action set, and one tooltip
 * entry per action for the gamepad and PC key hints. On load it adds an InControl manager to
 * Root/PlayerInput and builds the rebindable set from defaults. It then applies any bindings saved
 * in PlayerPrefs, fills the tooltip entries and creates the fixed set last. Queries and rebinding
 * calls are passed on to the rebindable set. Saving turns that set into one string stored under a
 * PlayerPrefs key, and release destroys both sets.
 */
using Cyrivan.IndicatorNs;
using Cyrivan.UISystemNs.UIBase.KeyHint;
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    public class PlayerActionModule : Cyrivan.ModuleNs.Module<PlayerActionModule>
    {
        /// <summary>
        /// LoadBindings only reads this key, so data saved under any other key is ignored and the
        /// defaults stay in effect.
        /// </summary>
        private const string Key = "PortiaBindings_Version4.0";

        public FixedActionSet FixedActionSet { get { return fixedActionSet; } }
        /// <summary>
        /// Assigned last in OnLoad, so FixedActionSet returns null until OnLoad has finished.
        /// </summary>
        private FixedActionSet fixedActionSet;
        private CustomableActionSet customableActionSet;
        /// <summary>
        /// Sized by Max, so every ActionType below Max can index it directly.
        /// </summary>
        private TooltipItem[] tooltipItems = new TooltipItem[(int)ActionType.Max];

        // 获取某个动作的TooltipItem（执事界面）
        private TooltipItem TooltipItem(ActionType type) {
            // There is no range check, so ActionType.Max or any value outside 0 to Max-1 throws
            // IndexOutOfRangeException.
            return tooltipItems[(int)type];
        }

        // 初始化InControl
        private void InitIncontrol() {
            // InControlManager
            GameObject inControlManagerGo = GameObject.Find("Root/PlayerInput");
            // Root/PlayerInput must already exist; if Find returns null, AddComponent throws.
            InControl.InControlManager inControlManager = inControlManagerGo.AddComponent<InControl.InControlManager>();
            inControlManager.enableNativeInput = true;
            inControlManager.nativeInputEnableXInput = true;
            // Unity runs the new component's OnEnable inside AddComponent, before the native-input
            // flags are set. Turning it off and on makes that enable logic run again with these
            // flags in place.
            inControlManager.enabled = false;
            inControlManager.enabled = true;
        }

        protected override void OnLoad()
        {
            base.OnLoad();

            InitIncontrol();
            customableActionSet = CustomableActionSet.CreateWithDefaultBindings();
            // Runs after the defaults are created, so saved data is applied on top of them and any
            // action it doesn't cover keeps its default binding.
            LoadBindings();

            // Must run before SetControlTooltipItems, which writes into the array slots and would
            // hit null entries otherwise.
            InitTooltipItems();// 初始化执事界面Tooltip
            SetControlTooltipItems();// 设置执事界面Tooltip

            fixedActionSet = InputSolutionNs.FixedActionSet.CreateWithDefaultBindings();
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            // Assumes OnLoad has run; both sets are null before it.
            customableActionSet.Destroy();
            fixedActionSet.Destroy();
        }

        // 初始化TooltipItems数组
        private void InitTooltipItems() {
            // Relies on ActionType values running from 0 up to Max with no gaps.
            for (ActionType type = 0; (int)type < (int)ActionType.Max; ++type) {
                // Each action gets its own instance, so the key hints set for one action never
                // reach another.
                tooltipItems[(int)type] = new TooltipItem();
            }
        }

        // 设置执事界面显示的的Tooltip
        private void SetControlTooltipItems() {
            // Only attack, roll and interact get gamepad hints here; every other entry keeps the
            // values of a freshly constructed TooltipItem.
            this.TooltipItem(ActionType.ActionAttack).ps4Key = UIKeyHintBase.PS4Key.Square;
            this.TooltipItem(ActionType.ActionAttack).xboxKey = UIKeyHintBase.XboxKey.X;

            this.TooltipItem(ActionType.ActionRoll).ps4Key = UIKeyHintBase.PS4Key.L1;
            this.TooltipItem(ActionType.ActionRoll).xboxKey = UIKeyHintBase.XboxKey.LB;

            this.TooltipItem(ActionType.ActionInteract).ps4Key = UIKeyHintBase.PS4Key.Cross; // 交互
            this.TooltipItem(ActionType.ActionInteract).xboxKey = UIKeyHintBase.XboxKey.A;  // 交互
        }

        public bool IsAcionPressed(ActionType action)
        {
            return customableActionSet.IsAcionPressed(action);
        }

        public bool WasAcionPressed(ActionType action)
        {
            return customableActionSet.WasAcionPressed(action);
        }

        public bool WasActionReleased(ActionType action)
        {
            return customableActionSet.WasActionReleased(action);
        }

        public void ListenBinding(ActionType action)
        {
            customableActionSet.ListenBinding(action);
        }

        public bool IsListeningForBinding(ActionType action)
        {
            return customableActionSet.IsListeningForBinding(action);
        }

        // 更新TooltipItem
        public TooltipItem GetTooltipItem(ActionType action) {
            // The PC key name is read from the current binding on every call, so a rebind shows up
            // on the next call without rebuilding the entry.
            string mouseKeyboardButtonName = customableActionSet.GetMouseKeyboardButtonName(action);
            tooltipItems[(int)action].SetPcKey(mouseKeyboardButtonName);
            // Returns the cached instance itself, so every caller sees the same object and the
            // next call overwrites its PC key.
            return tooltipItems[(int)action];
        }

        public void ResetBindings()
        {
            // Changes only the bindings in memory; the stored PlayerPrefs string stays as it is
            // until SaveBindings is called.
            customableActionSet.Reset();
        }

        public void SaveBindings()
        {
            string data = customableActionSet.Save();
            PlayerPrefs.SetString(Key, data);
            // Writes PlayerPrefs to disk at once instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }

        public void LoadBindings()
        {
            // With nothing saved, the bindings stay exactly as they were before the call.
            if (PlayerPrefs.HasKey(Key))
            {
                string data = PlayerPrefs.GetString(Key);
                customableActionSet.Load(data);
            }
        }
    }
}
