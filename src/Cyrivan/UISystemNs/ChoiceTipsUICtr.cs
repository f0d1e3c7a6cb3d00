using System;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The question box. "ChoiceTipsUI" (the confirm action, the cancel action, two slots no
    /// sender fills, the question, a flag) opens it under the ChoiceTips input; Confirm or Cancel
    /// closes it and then runs the action handed for it, if any. "ChoiceTipsUIYesNo" labels the
    /// open box's buttons yes and no.
    /// </summary>
    public class ChoiceTipsUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject box;
        [SerializeField]
        TextMeshProUGUI content;
        [SerializeField]
        TextMeshProUGUI confirmLabel;
        [SerializeField]
        TextMeshProUGUI cancelLabel;
        [SerializeField]
        string yes;
        [SerializeField]
        string no;

        Action onConfirm;
        Action onCancel;

        void Awake()
        {
            MessageManager.Instance.Subscribe("ChoiceTipsUI", Show);
            MessageManager.Instance.Subscribe("ChoiceTipsUIYesNo", YesNo);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("ChoiceTipsUI", Show);
            MessageManager.Instance.Unsubscribe("ChoiceTipsUIYesNo", YesNo);
        }

        /// <summary>
        /// A question asked while one is open replaces it.
        /// </summary>
        void Show(object[] args)
        {
            if (!box.activeSelf)
            {
                Module<InputSolutionModule>.Self.Push(SolutionType.ChoiceTips);
            }
            onConfirm = args[0] as Action;
            onCancel = args[1] as Action;
            content.text = (string)args[4];
            confirmLabel.text = TextMgr.GetStr(TextConst.Confirm);
            cancelLabel.text = TextMgr.GetStr(TextConst.Cancel);
            box.SetActive(true);
        }

        void YesNo(object[] args)
        {
            confirmLabel.text = yes;
            cancelLabel.text = no;
        }

        public void Confirm()
        {
            Close(onConfirm);
        }

        public void Cancel()
        {
            Close(onCancel);
        }

        void Close(Action action)
        {
            box.SetActive(false);
            Module<InputSolutionModule>.Self.Pop();
            if (action != null)
            {
                action();
            }
        }
    }
}
