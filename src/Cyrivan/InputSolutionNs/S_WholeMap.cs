/*
 * Two input solutions for the whole-map screen. Each creates a WholeMapViewerInput in Init and, on
 * every Update, turns its actions into MessageManager dispatches: teleport, mark (held), map
 * ahead, cursor, zoom and drag (held). On Exit each dispatches a drag-off, and Terminate destroys
 * the input. The main-menu variant scales gamepad zoom by 0.01. The standalone variant, built on
 * UIBaseSolution, scales it by 0.1 and also dispatches a map transfer when the fixed confirm
 * action is released.
 */
using UnityEngine;
using Cyrivan.MessageSystem;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The whole-map solution built on MainMenuUISolution, so base.Update runs the main-menu
    /// handling before the map actions.
    /// </summary>
    public class WholeMapSolution : MainMenuUISolution
    {
        private WholeMapViewerInput wholeMapInput;

        public WholeMapSolution()
            : base()
        { }

        protected override void Init()
        {
            base.Init();
            // Update dereferences wholeMapInput without a check, so Init must run before the first
            // Update.
            wholeMapInput = WholeMapViewerInput.CreateWithDefaultBindings();
        }

        protected override void Update()
        {
            base.Update();
            if (wholeMapInput.tpHome.WasPressed)
            {
                MessageManager.Instance.Dispatch("UIOtherTpDungeonEntrance", null);
            }

            // Mark is sent as true on press and false on release, so the receiver can tell how
            // long the button is held.
            if (wholeMapInput.markMap.WasPressed)
            {
                MessageManager.Instance.Dispatch("UIOtherMarkMap", new object[] { true });
            }
            if (wholeMapInput.markMap.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherMarkMap", new object[] { false });
            }
            // Map ahead fires on release, not on press.
            if (wholeMapInput.mapAhead.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherMapAhead", null);
            }

            // Sent every frame, including when the cursor input is zero.
            MessageManager.Instance.Dispatch("UIOtherMapCursor", new object[] { wholeMapInput.mapCursorMove.X, wholeMapInput.mapCursorMove.Y });

            // Mouse wheel values pass through unscaled, while other devices are scaled down; a
            // stick value of 1 becomes 0.01 per frame.
            var zoomScale = Singleton<InputDeviceDetector>.Instance.CurDevice == InputDevice.MouseKeyboard ? 1f : 0.01f;
            var zoomValue = wholeMapInput.mapZoom.Value * zoomScale;
            MessageManager.Instance.Dispatch("UIOtherMapZoom", new object[] { zoomValue });

            if (wholeMapInput.mapDrag.WasPressed)
            {
                MessageManager.Instance.Dispatch("UIOtherMapDrag", new object[] { true });
            }
            if (wholeMapInput.mapDrag.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherMapDrag", new object[] { false });
            }
        }

        protected override void Exit()
        {
            base.Exit();
            // Ends any drag on the receiving side when leaving, whatever state the drag button is
            // in.
            MessageManager.Instance.Dispatch("UIOtherMapDrag", new object[] { false });
        }

        protected override void Terminate()
        {
            base.Terminate();
            // The null check lets Terminate run before Init or more than once without throwing.
            if (wholeMapInput != null)
            {
                wholeMapInput.Destroy();
                wholeMapInput = null;
            }
        }
    }
    
    /// <summary>
    /// The standalone whole-map solution; the same as WholeMapSolution apart from its base class,
    /// its zoom scale and the map transfer on confirm.
    /// </summary>
    public class WholeMapSolution_NotMain : UIBaseSolution
    {
        private WholeMapViewerInput wholeMapInput;

        public WholeMapSolution_NotMain()
            : base()
        { }

        protected override void Init()
        {
            base.Init();
            wholeMapInput = WholeMapViewerInput.CreateWithDefaultBindings();
        }

        protected override void Update()
        {
            base.Update();
            if (wholeMapInput.tpHome.WasPressed)
            {
                MessageManager.Instance.Dispatch("UIOtherTpDungeonEntrance", null);
            }

            if (wholeMapInput.markMap.WasPressed)
            {
                MessageManager.Instance.Dispatch("UIOtherMarkMap", new object[] { true });
            }
            if (wholeMapInput.markMap.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherMarkMap", new object[] { false });
            }
            if (wholeMapInput.mapAhead.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherMapAhead", null);
            }

            MessageManager.Instance.Dispatch("UIOtherMapCursor", new object[] { wholeMapInput.mapCursorMove.X, wholeMapInput.mapCursorMove.Y });

            // Ten times the main-menu variant's gamepad scale; a stick value of 0.5 becomes 0.05.
            var zoomScale = Singleton<InputDeviceDetector>.Instance.CurDevice == InputDevice.MouseKeyboard ? 1f : 0.1f;
            var zoomValue = wholeMapInput.mapZoom.Value * zoomScale;
            MessageManager.Instance.Dispatch("UIOtherMapZoom", new object[] { zoomValue });

            if (wholeMapInput.mapDrag.WasPressed)
            {
                MessageManager.Instance.Dispatch("UIOtherMapDrag", new object[] { true });
            }
            if (wholeMapInput.mapDrag.WasReleased)
            {
                MessageManager.Instance.Dispatch("UIOtherMapDrag", new object[] { false });
            }

            //传送事件
            if (PlayerActionModule.Self.FixedActionSet.primaryConfirm.WasReleased)
            {
                // Reads PlayerActionModule's fixed set, which is null until that module's OnLoad
                // has finished.
                MessageManager.Instance.Dispatch("UIOtherMapTransfer", null);
            }
        }

        protected override void Exit()
        {
            base.Exit();
            MessageManager.Instance.Dispatch("UIOtherMapDrag", new object[] { false });
        }

        protected override void Terminate()
        {
            base.Terminate();
            if (wholeMapInput != null)
            {
                wholeMapInput.Destroy();
                wholeMapInput = null;
            }
        }
    }
}
