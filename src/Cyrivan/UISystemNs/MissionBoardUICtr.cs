using System;
using System.Collections.Generic;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The mission board screen: the page of the paper opened on the board (its mission's name and
    /// description) with accept and cancel buttons; accepting it or leaving the page (cancel or
    /// Esc) closes the page and tells the board.
    /// </summary>
    public class MissionBoardUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject page;
        [SerializeField]
        TextMeshProUGUI title;
        [SerializeField]
        TextMeshProUGUI description;
        [SerializeField]
        Button accept;
        [SerializeField]
        Button cancel;

        List<MissionContentBrief> missions = new List<MissionContentBrief>();
        Action<MissionContentBrief> onAccept;
        Action onCancel;
        MissionContentBrief openMission;

        public bool pageOpen
        {
            get { return openMission != null; }
        }

        void Awake()
        {
            page.SetActive(false);
            accept.onClick.AddListener(Accept);
            cancel.onClick.AddListener(ExitPage);
        }

        /// <summary>
        /// The paper's page, opened on its first mission.
        /// </summary>
        public void Load(List<MissionContentBrief> data, Action<MissionContentBrief> onAccept, Action onCancel)
        {
            missions = data ?? new List<MissionContentBrief>();
            this.onAccept = onAccept;
            this.onCancel = onCancel;
            OpenPage(0);
        }

        public void OpenPage(int index)
        {
            if (index >= 0 && index < missions.Count)
            {
                openMission = missions[index];
                title.text = TextMgr.GetStr(openMission.nameId);
                OrderMission order = Module<MissionManager>.Self.GetOrderMission(openMission.missionId);
                description.text = order != null ? order.Description : TextMgr.GetStr(openMission.descriptionId);
                page.SetActive(true);
            }
        }

        public void ExitPage()
        {
            Close();
            if (onCancel != null)
            {
                onCancel();
            }
        }

        public void Accept()
        {
            MissionContentBrief mission = Close();
            if (mission != null && onAccept != null)
            {
                onAccept(mission);
            }
        }

        MissionContentBrief Close()
        {
            MissionContentBrief mission = openMission;
            openMission = null;
            page.SetActive(false);
            return mission;
        }
    }
}
