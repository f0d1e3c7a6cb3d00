/*
 * Each frame Update reads the bindings through PlayerActionModule and turns them into calls on the
 * Player module or messages for the screens. Esc and the menu page keys end the frame once
 * handled. Every other key is checked in turn, so several actions can fire in the same frame. Exit
 * zeroes the move when another mode takes over. PKGameSolution reuses all of this for duels.
 */
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs.MainMenu;
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// Playing: the move stick walks the player (sprinting while the fast-run key is held), and
    /// the action keys jump (or fly, with the jet pack on), roll, attack (holding it works the held
    /// tool), interact, lock enemies, eat the held item, toggle walk and auto-run; the number keys
    /// pick the item bar's slots; Esc, the menu keys, the treasure and capture keys open their
    /// screens. Leaving the mode stops the player.
    /// </summary>
    public class GamingSolution : InputSolution
    {
        protected override void Update()
        {
            Player player = Module<Player>.Self;
            // With no actor, nothing is read. Presses made in that frame are not acted on later.
            if (player.actor == null)
            {
                return;
            }

            PlayerActionModule input = Module<PlayerActionModule>.Self;
            // Esc acts on release and ends the frame, so no movement or action runs with it.
            if (input.FixedActionSet.globalEsc.WasReleased)
            {
                MessageManager.Instance.Dispatch("EscState", null);
                return;
            }

            for (int i = 0; i < MainMenuUISolution.PageKeys.Length; i++)
            {
                // The key's index in PageKeys is cast to MainMenuPage, so PageKeys' order must
                // match the page order. For example, index 0 (ActionPkg) opens page 0. Only the
                // first key found is handled.
                if (input.WasAcionPressed(MainMenuUISolution.PageKeys[i]))
                {
                    MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { (MainMenuPage)i });
                    return;
                }
            }

            if (input.WasAcionPressed(ActionType.ActionRevealTreasure))
            {
                MessageManager.Instance.Dispatch("TreasureRevealerUI", null);
            }

            if (input.WasAcionPressed(ActionType.CamCapture))
            {
                MessageManager.Instance.Dispatch("CamCaptureUI", null);
            }

            if (input.WasAcionPressed(ActionType.ActionToggleWalkRun))
            {
                player.ToggleWalkRun();
            }

            if (input.WasAcionPressed(ActionType.ActionToggleAutoMove))
            {
                player.ToggleAutoMove();
            }

            float h = input.FixedActionSet.leftStick.X;
            float v = input.FixedActionSet.leftStick.Y;
            // The stick is passed every frame, even at zero, so letting it go stops the walk.
            // Fast-run is read as held, not as a press.
            player.Move(h, v, input.IsAcionPressed(ActionType.ActionFastRun), true);

            // Jump runs only when the jet pack branch does not take the frame.
            if (player.IsEquipedJetPack && input.IsAcionPressed(ActionType.ActionJump))
            {
                player.JetPackDirection = new Vector2(h, v);
                player.TickJetPack();
            }
            else if (input.WasAcionPressed(ActionType.ActionJump))
            {
                player.Jump();
            }

            if (input.WasAcionPressed(ActionType.ActionRoll))
            {
                player.Roll();
            }

            if (input.WasAcionPressed(ActionType.ActionLockEnemy))
            {
                player.LockEnemy();
            }

            if (input.WasAcionPressed(ActionType.ActionLockSwitch))
            {
                player.SwitchLockEnemy();
            }

            if (input.WasAcionPressed(ActionType.ActionInteract))
            {
                player.TriggerAction(ActionType.ActionInteract);
            }

            // A press triggers the attack once; later frames of the hold tick it instead.
            if (input.WasAcionPressed(ActionType.ActionAttack))
            {
                player.TriggerAction(ActionType.ActionAttack);
            }
            else if (input.IsAcionPressed(ActionType.ActionAttack))
            {
                player.TickAction(ActionType.ActionAttack);
            }

            if (input.WasAcionPressed(ActionType.ActionShortItem))
            {
                player.Use();
            }

            for (int i = 0; i < ItemBar.Count; i++)
            {
                // Slot i maps to number key i+1. For example, slot 2 is key 3. The key is read
                // from Unity's Input, not from the bindings.
                if (Input.GetKeyDown(KeyCode.Alpha1 + i))
                {
                    player.SetItembarIndex(i);
                }
            }
        }

        protected override void Exit()
        {
            Player player = Module<Player>.Self;
            if (player != null && player.actor != null)
            {
                // The move is zeroed so the player does not keep walking while another mode is on
                // top.
                player.Move(0f, 0f, false, true);
            }
        }
    }
}
