/*
 * A debug panel for the player. F5 toggles it, and its buttons add the typed amount of experience,
 * swap gender, and kill, revive or feed an item to the player actor.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.ItemSystem;

namespace Cyrivan
{
    public class TestPlayer : MonoBehaviour
    {
        private int mExp = 100;
        private bool showGUI = true;

        void Start()
        {
            
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                Debug.Log("===>>>");
                showGUI = !showGUI;
            }
        }
        void OnGUI()
        {
            if (!showGUI)
                return;

            // 经验等级
            DrawLevel();
            if( GUILayout.Button("男/女") )
            {
                if(Module<Player>.Self.GetGender() == Gender.Male)
                {
                    Module<Player>.Self.SetGender(Gender.Female);
                }
                else
                {
                    Module<Player>.Self.SetGender(Gender.Male);
                }
            }

            if( GUILayout.Button("kill") )
            {
                Module<Player>.Self.actor.Kill();
            }

            if( GUILayout.Button("revive") )
            {
                Module<Player>.Self.actor.Revive(1f);
            }

            if( GUILayout.Button("eat") )
            {
                // Creates a fresh item from its numeric id on each click.
                Module<Player>.Self.actor.Eat(ItemObject.CreateItem(1500000), 1f, 1f, false);
            }
        }

        private void DrawLevel()
        {
            // TryParse writes 0 into mExp when the field text is not a number, so typing "abc"
            // resets the amount to 0.
            int.TryParse(GUILayout.TextField(mExp.ToString()), out mExp);
            if (GUILayout.Button("Add exp"))
            {
                Module<Player>.Self.AddExp(mExp);
            }
        }
    }
}
