/*
 * Debug IMGUI panel built on PlayerActionModule. Each action from ActionAttack up to Max gets a
 * row with its PC key name, whether it is held, and a Listen button to start rebinding. Save, Load
 * and Reset buttons below call the module's matching methods. All of this runs in OnGUI, so it is
 * redrawn on every GUI event.
 */
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    public class TestPlayerActionModule : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnGUI()
        {
            Listen();
            SaveLoad();
        }

        private void SaveLoad()
        {
            if (GUILayout.Button("Save"))
            {
                PlayerActionModule.Self.SaveBindings();
            }

            if (GUILayout.Button("Load"))
            {
                PlayerActionModule.Self.LoadBindings();
            }

            if (GUILayout.Button("Reset"))
            {
                PlayerActionModule.Self.ResetBindings();
            }
        }

        private void Listen()
        {
            // Starts at ActionAttack and stops before Max, so values outside that range
            // are never listed.
            for (ActionType i = ActionType.ActionAttack; i < ActionType.Max; ++i)
            {
                bool isPressing = PlayerActionModule.Self.IsAcionPressed(i);
                // GetTooltipItem refreshes the PC key name, so the label shows a new binding on
                // the next redraw.
                var item = PlayerActionModule.Self.GetTooltipItem(i);

                GUILayout.BeginHorizontal();
                GUILayout.Label(i.ToString() + "->" + item.internalPcKeyName + ":" + (isPressing ? "pressing" : "not pressing"));

                var listening = PlayerActionModule.Self.IsListeningForBinding(i);
                // Because of the short-circuit, no Listen button is drawn for an action that is
                // already listening.
                if (!listening && GUILayout.Button("Listen"))
                {
                    PlayerActionModule.Self.ListenBinding(i);
                }

                GUILayout.EndHorizontal();
            }
        }
    }
}
