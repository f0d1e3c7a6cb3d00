/*
 * Fills in the catch-cow summary panel. SetSumUpValue writes each animal's count and unit score
 * plus the total score, SetRewards lists the reward items by name, and SetText sets the finish and
 * exit prompts. ActiveSumUp shows or hides the whole panel.
 */
using System.Collections.Generic;
using System.Text;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The catch-cow summary: each animal's count and score, the total, and the rewards.
    /// </summary>
    public class catchSumupUI : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI[] counts;
        [SerializeField]
        private TextMeshProUGUI txTotal;
        [SerializeField]
        private TextMeshProUGUI txRewards;
        [SerializeField]
        private TextMeshProUGUI txFinish;
        [SerializeField]
        private TextMeshProUGUI txEsc;

        public void ActiveSumUp(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetSumUpValue(CatchStatInfo[] infos)
        {
            int total = 0;
            for (int i = 0; i < infos.Length; i++)
            {
                // For example, 3 caught at 10 points each adds 30 to the total.
                int score = infos[i].curCatchedNumber * infos[i].unitScore;
                total += score;
                // Entries past the last label still count toward the total but get no label.
                if (i < counts.Length)
                {
                    counts[i].text = infos[i].curCatchedNumber + " x " + infos[i].unitScore;
                }
            }
            txTotal.text = total.ToString();
        }

        public void SetRewards(List<IdCount> rewards)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < rewards.Count; i++)
            {
                ItemCommon item = Module<ItemDataMgr>.Self.GetItemBaseData(rewards[i].id);
                // An unknown item shows its id instead of a name. Each reward becomes one line,
                // such as "Name x2".
                text.Append(item == null ? rewards[i].id.ToString() : item.Name).Append(" x").Append(rewards[i].count).Append('\n');
            }
            txRewards.text = text.ToString();
        }

        public void SetText(string finish, string esc)
        {
            txFinish.text = finish;
            txEsc.text = esc;
        }
    }
}
