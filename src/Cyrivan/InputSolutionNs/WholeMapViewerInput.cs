/*
 * Collects the map screen's actions into one set. Travel home, marking, following and dragging are
 * single buttons. Four cursor actions are combined into a two-axis cursor move, and two zoom
 * actions into one zoom axis. A private constructor creates them and the static factory adds the
 * defaults.
 */
using InControl;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The map screen's actions: travel home, mark, follow the player, move the cursor, zoom, drag.
    /// </summary>
    public class WholeMapViewerInput : PlayerActionSet
    {
        public PlayerAction tpHome;
        public PlayerAction markMap;
        public PlayerAction mapAhead;
        public PlayerAction mapDrag;
        public PlayerAction cursorLeft;
        public PlayerAction cursorRight;
        public PlayerAction cursorDown;
        public PlayerAction cursorUp;
        public PlayerAction zoomOut;
        public PlayerAction zoomIn;
        public PlayerTwoAxisAction mapCursorMove;
        public PlayerOneAxisAction mapZoom;

        private WholeMapViewerInput()
        {
            tpHome = CreatePlayerAction("TpHome");
            markMap = CreatePlayerAction("MarkMap");
            mapAhead = CreatePlayerAction("MapAhead");
            mapDrag = CreatePlayerAction("MapDrag");
            cursorLeft = CreatePlayerAction("CursorLeft");
            cursorRight = CreatePlayerAction("CursorRight");
            cursorDown = CreatePlayerAction("CursorDown");
            cursorUp = CreatePlayerAction("CursorUp");
            zoomOut = CreatePlayerAction("ZoomOut");
            zoomIn = CreatePlayerAction("ZoomIn");
            mapCursorMove = CreateTwoAxisPlayerAction(cursorLeft, cursorRight, cursorDown, cursorUp);
            // zoomOut is the negative side and zoomIn the positive, so mapZoom reads below zero
            // while zooming out.
            mapZoom = CreateOneAxisPlayerAction(zoomOut, zoomIn);
        }

        public static WholeMapViewerInput CreateWithDefaultBindings()
        {
            WholeMapViewerInput input = new WholeMapViewerInput();
            input.tpHome.AddDefaultBinding(Key.H);
            input.markMap.AddDefaultBinding(Mouse.RightButton);
            input.mapAhead.AddDefaultBinding(Key.Space);
            input.mapDrag.AddDefaultBinding(Mouse.LeftButton);
            // The cursor axes get only left-stick bindings by default; keyboard and mouse have
            // none.
            input.cursorLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
            input.cursorRight.AddDefaultBinding(InputControlType.LeftStickRight);
            input.cursorDown.AddDefaultBinding(InputControlType.LeftStickDown);
            input.cursorUp.AddDefaultBinding(InputControlType.LeftStickUp);
            // The scroll wheel's negative direction drives zoomOut and its positive direction
            // drives zoomIn, both feeding mapZoom.
            input.zoomOut.AddDefaultBinding(Mouse.NegativeScrollWheel);
            input.zoomIn.AddDefaultBinding(Mouse.PositiveScrollWheel);
            return input;
        }
    }
}
