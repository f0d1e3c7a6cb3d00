using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.PortalNs;
using Cyrivan.ScenarioNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// An entrance to a scene that is open only in its hours (the scene's time guard). Used in
    /// its hours it takes the player in; its conversation (1111) tells the hours.
    /// </summary>
    public class SceneItemTimeLimitEntrance : SceneItem
    {
        [SerializeField]
        private string targetScene;

        private static SceneItemTimeLimitEntrance current;

        public override void OnInteract(PlayerTarget.TriggerEventArg args)
        {
            current = this;
            base.OnInteract(args);
        }

        public override void DoSceneItemAction()
        {
            TimeGuard guard = Module<TimeGuardManager>.Self.GetTimeGuard(targetScene);
            if (guard == null || guard.IsNowBetween())
            {
                Module<ScenarioModule>.Self.LoadScenario(targetScene);
            }
        }

        /// <summary>
        /// Puts the opening and closing hour of the entrance last used into the title ({0}, {1}).
        /// </summary>
        public static void ReplaceContent(ref string title, ref List<string> choiceList)
        {
            if (current == null)
            {
                return;
            }
            TimeGuard guard = Module<TimeGuardManager>.Self.GetTimeGuard(current.targetScene);
            if (guard != null)
            {
                title = string.Format(title, guard.beginHour, guard.endHour);
            }
        }
    }
}
