using System;
using System.Collections.Generic;
using Cyrivan.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The page that offers a mission (Prefabs/MissionPage, over the dialogs): its header by where
    /// it is offered, one choice button per content variant (its name), the description of the
    /// variant looked at, and cancel. Choosing or cancelling closes the page.
    /// </summary>
    public class MissionPageCtr : MonoBehaviour
    {
        public enum PageType
        {
            Board,
            Receive,
        }

        [SerializeField]
        GameObject[] headers;
        [SerializeField]
        Button[] choices;
        [SerializeField]
        TextMeshProUGUI description;
        [SerializeField]
        Button cancel;

        public static MissionPageCtr ShowMissionPage(List<MissionContentBrief> data, PageType type, Action<MissionContentBrief> onAccept, Action onCancel)
        {
            MissionPageCtr page = GameUtils.AddChild(UIStateComm.Instance.DialogUIParent, "Prefabs/MissionPage").GetComponent<MissionPageCtr>();
            page.Show(data, type, onAccept, onCancel);
            return page;
        }

        void Show(List<MissionContentBrief> data, PageType type, Action<MissionContentBrief> onAccept, Action onCancel)
        {
            for (int i = 0; i < headers.Length; i++)
            {
                headers[i].SetActive(i == (int)type);
            }
            for (int i = 0; i < choices.Length; i++)
            {
                choices[i].gameObject.SetActive(i < data.Count);
                if (i < data.Count)
                {
                    MissionContentBrief brief = data[i];
                    choices[i].GetComponentInChildren<TextMeshProUGUI>(true).text = TextMgr.GetStr(brief.nameId);
                    choices[i].onClick.AddListener(() => Close(() => onAccept(brief)));
                }
            }
            description.text = data.Count > 0 ? TextMgr.GetStr(data[0].descriptionId) : string.Empty;
            cancel.onClick.AddListener(() => Close(onCancel));
        }

        void Close(Action then)
        {
            Destroy(gameObject);
            if (then != null)
            {
                then();
            }
        }
    }
}
