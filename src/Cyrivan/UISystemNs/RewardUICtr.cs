using System.Text;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The box of what the player got. "RewardUI" (its title, text and close button's text, each a
    /// text or a text id, then the items' ids and their counts) opens it under the RewardTips
    /// input, one line an item got; its close (Close, or the input's confirm or Esc) is
    /// "RewardUIClose", which the crafting page waits for too.
    /// </summary>
    public class RewardUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject box;
        [SerializeField]
        TextMeshProUGUI title;
        [SerializeField]
        TextMeshProUGUI desc;
        [SerializeField]
        TextMeshProUGUI okText;
        [SerializeField]
        TextMeshProUGUI items;

        void Awake()
        {
            MessageManager.Instance.Subscribe("RewardUI", Show);
            MessageManager.Instance.Subscribe("RewardUIClose", Hide);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("RewardUI", Show);
            MessageManager.Instance.Unsubscribe("RewardUIClose", Hide);
        }

        /// <summary>
        /// Items are listed as far as there are counts, those with none left out (a failed craft
        /// sends one id 0 with count 0).
        /// </summary>
        void Show(object[] args)
        {
            if (!box.activeSelf)
            {
                Module<InputSolutionModule>.Self.Push(SolutionType.RewardTips);
            }
            title.text = Text(args[0]);
            desc.text = Text(args[1]);
            okText.text = Text(args[2]);
            int[] ids = (int[])args[3];
            int[] counts = (int[])args[4];
            StringBuilder lines = new StringBuilder();
            for (int i = 0; i < counts.Length; i++)
            {
                if (counts[i] > 0)
                {
                    lines.AppendLine(ItemObject.CreateItem(ids[i]).ItemBase.Name + " x" + counts[i]);
                }
            }
            items.text = lines.ToString();
            box.SetActive(true);
        }

        public void Close()
        {
            MessageManager.Instance.Dispatch("RewardUIClose", null);
        }

        void Hide(object[] args)
        {
            if (box.activeSelf)
            {
                box.SetActive(false);
                Module<InputSolutionModule>.Self.Pop();
            }
        }

        static string Text(object text)
        {
            return text is int ? TextMgr.GetStr((int)text) : (string)text;
        }
    }
}
