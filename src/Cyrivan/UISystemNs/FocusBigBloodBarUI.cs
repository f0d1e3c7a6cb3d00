using System.Collections.Generic;
using Cyrivan.IndicatorNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The large health bars at the top of the screen: one for the boss being fought, and one for
    /// each near actor with a big bar, kept in step with their health every frame.
    /// </summary>
    public class FocusBigBloodBarUI : MonoBehaviour
    {
        [SerializeField]
        UISlider bossBar;
        [SerializeField]
        UISlider[] bigBars;

        IIndicator boss;
        List<IIndicator> bigHpBars = new List<IIndicator>();

        /// <summary>
        /// Null hides the boss bar.
        /// </summary>
        public void SetBossUI(IIndicator indicator)
        {
            boss = indicator;
            bossBar.gameObject.SetActive(boss != null);
        }

        /// <summary>
        /// Adding one already shown does nothing; past the bars there are, it waits for a free one.
        /// </summary>
        public void AddBigHpBar(IIndicator indicator)
        {
            if (!bigHpBars.Contains(indicator))
            {
                bigHpBars.Add(indicator);
            }
        }

        public void RemoveBigHpBar(IIndicator indicator)
        {
            bigHpBars.Remove(indicator);
        }

        void Update()
        {
            if (boss != null)
            {
                bossBar.Value = boss.GetHpPercent();
            }
            for (int i = 0; i < bigBars.Length; i++)
            {
                bigBars[i].gameObject.SetActive(i < bigHpBars.Count);
                if (i < bigHpBars.Count)
                {
                    bigBars[i].Value = bigHpBars[i].GetHpPercent();
                }
            }
        }
    }
}
