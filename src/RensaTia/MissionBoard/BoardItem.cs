using System;
using System.Collections.Generic;
using Cyrivan.MessageSystem;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia.MissionBoard
{
    /// <summary>
    /// One paper on the mission board, for one content choice of a mission. Shown, it opens the
    /// board page of that content, whose accept and cancel go back to the board.
    /// </summary>
    public class BoardItem : MonoBehaviour
    {
        private string modelPath = string.Empty;
        private int missionId;
        private int chooseIndex;

        public string ModelPath { get { return modelPath; } }

        public int MissionId { get { return missionId; } }

        public int ChooseIndex { get { return chooseIndex; } }

        public void ConnectMission(string modelPath, int missionId, int chooseIndex)
        {
            this.modelPath = modelPath;
            this.missionId = missionId;
            this.chooseIndex = chooseIndex;
        }

        public void ShowConnectMission()
        {
            SceneItemMissionBoard board = GetComponentInParent<SceneItemMissionBoard>();
            Mission m = Module<MissionManager>.Self.GetMissionActived().Find(it => it.InstanceID == missionId);
            if (board == null || m == null)
            {
                Debug.LogError("board paper without its board or mission: " + missionId);
                return;
            }
            List<MissionContentBrief> page = m.choosableContent.FindAll(it => it.chooseIndex == chooseIndex);
            MessageManager.Instance.Dispatch("OpenMissionBoardPage", new object[] { page, new Action<MissionContentBrief>(board.OnAccept), new Action(board.OnCancel) });
        }
    }
}
