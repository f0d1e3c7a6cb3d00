using System;
using System.Collections.Generic;
using Cyrivan.Missions;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The mission board screen: the missions offered, one of which can be opened on its page;
    /// accepting the open one or leaving the board tells the board's owner.
    /// </summary>
    public class MissionBoardUICtr : MonoBehaviour
    {
        List<MissionContentBrief> missions = new List<MissionContentBrief>();
        Action<MissionContentBrief> onAccept;
        Action onCancel;
        MissionContentBrief openMission;

        public bool pageOpen
        {
            get { return openMission != null; }
        }

        public void Load(List<MissionContentBrief> data, Action<MissionContentBrief> onAccept, Action onCancel)
        {
            missions = data ?? new List<MissionContentBrief>();
            this.onAccept = onAccept;
            this.onCancel = onCancel;
            openMission = null;
        }

        public void OpenPage(int index)
        {
            if (index >= 0 && index < missions.Count)
            {
                openMission = missions[index];
            }
        }

        public void ExitPage()
        {
            openMission = null;
        }

        public void Accept()
        {
            MissionContentBrief mission = openMission;
            openMission = null;
            if (mission != null && onAccept != null)
            {
                onAccept(mission);
            }
        }

        public void Cancel()
        {
            if (onCancel != null)
            {
                onCancel();
            }
        }
    }
}
