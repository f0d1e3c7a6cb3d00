using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.UISystemNs;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The gamepad's buttons as the hints name them (A interact and confirm, B back, X attack, LB
    // roll), and the stick's cursor on the map.
    public class GamepadTests
    {
        static void Press(InputControlType button)
        {
            InputManager.SetButton(button, true);
            EngineLoop.Tick(0.1f);
            InputManager.SetButton(button, false);
            EngineLoop.Tick(0.1f);
        }

        // A click on a button: the mouse's left button down, then the button's own click as it
        // goes up.
        static void Click(Button button)
        {
            InputManager.SetMouse(Mouse.LeftButton, true);
            EngineLoop.Tick(0.1f);
            InputManager.SetMouse(Mouse.LeftButton, false);
            button.onClick.Invoke();
            EngineLoop.Tick(0.1f);
        }

        [Fact]
        public void XHitsASlimeLbRollsABesideEmilyTakesHerTalksFirstChoiceBLeavesAndAClickTakesItsButton()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Actor player = Player.Self.actor;
                Actor slime = CollisionJobsTests.SlimeAhead();
                float hp = slime.hp;
                Press(InputControlType.Action3);
                Press(InputControlType.Action3);
                Assert.True(slime.hp < hp);

                EngineLoop.Tick(1f);
                float vp = player.Vp;
                Press(InputControlType.LeftBumper);
                Assert.Equal(vp - 40f, player.Vp);

                Actor emily = ActorMgr.Self.Get(4000001);
                player.gamePos = emily.gamePos - player.Forward * 1.5f;
                EngineLoop.Tick(1f);
                Press(InputControlType.Action1);
                TextMeshProUGUI line = UIStateComm.Instance.transform.Find("DialogChoice/Content").GetComponent<TextMeshProUGUI>();
                Assert.Equal("Hello there.", line.text);
                Press(InputControlType.Action1);
                Assert.Equal(UIStateMgr.StateType.CommunicateUI, UIStateMgr.Instance.currentState.type);
                Press(InputControlType.Action1);
                Assert.Contains(line.text, new[] { "Nice weather today, is it not?", "I think so too." });
                // A takes the line's next, back to her menu; B leaves the talk.
                Press(InputControlType.Action1);
                Press(InputControlType.Action2);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);

                // With the mouse, a click takes Chat; the pad's first A on her line brings her
                // menu back, and a click on Leave leaves.
                player.gamePos = emily.gamePos - player.Forward * 1.5f;
                EngineLoop.Tick(1f);
                HomeJobsTests.Tap(Key.F);
                Button[] menu = UIStateComm.Instance.transform.Find("Communicate").GetComponentsInChildren<Button>();
                Click(menu[0]);
                Assert.Equal(UIStateMgr.StateType.DialogChoice, UIStateMgr.Instance.currentState.type);
                Press(InputControlType.Action1);
                Assert.Equal(UIStateMgr.StateType.CommunicateUI, UIStateMgr.Instance.currentState.type);
                Click(menu[menu.Length - 1]);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
            }
        }

        [Fact]
        public void OnTheMapTheStickHeldMovesTheCursorAndPansTheMap()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                InputManager.SetKey(Key.M, true);
                EngineLoop.Tick(0.02f);
                InputManager.SetKey(Key.M, false);
                EngineLoop.Tick(0.02f);
                Transform page = UIStateComm.Instance.uiRoot.transform.Find("InGameMenu(Clone)/Map");
                Transform map = page.Find("Mask/Map");
                Transform cursor = page.Find("StickIcon");
                Vector3 before = map.localPosition;
                float over = cursor.localPosition.y - before.y;
                // Held up, the stick's cursor shows and moves up over the map, which pans down
                // under it.
                InputManager.SetLeftStick(new Vector2(0f, 1f));
                for (int i = 0; i < 30; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                InputManager.SetLeftStick(Vector2.zero);
                Assert.True(cursor.gameObject.activeSelf);
                Assert.True(map.localPosition.y < before.y);
                Assert.True(cursor.localPosition.y - map.localPosition.y > over);
            }
        }
    }
}
