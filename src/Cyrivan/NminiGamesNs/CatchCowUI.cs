/*
 * Drives the cow-catching HUD by passing values to three sub-views and to two direct fields. The
 * sub-views are a summary panel, a rope-loop counter and an animal tally, and the direct fields
 * are the time text and the next-animal image. Most setters do nothing while their target
 * reference is unassigned. InitUI resets the view for a new round by hiding the summary and
 * showing both counters. ExitGame hands leaving the game back to CatchCowAdaptor.
 */
using System.Collections.Generic;
using ItemAsset;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.PhotoSystemNs;
using Cyrivan.ScreenMaskNs;

namespace Cyrivan.NminiGamesNs
{
    public class CatchCowUI : MonoBehaviour
    {
        /// <summary>
        /// Serialized but hidden from the inspector; imAnimal is the only one of these four that
        /// Reset fills in.
        /// </summary>
        [SerializeField, HideInInspector]
        private TextMeshProUGUI txTime;
        [SerializeField, HideInInspector]
        private TextMeshProUGUI txCowNum;
        [SerializeField, HideInInspector]
        private TextMeshProUGUI txCircleNmu;
        [SerializeField, HideInInspector]
        private Image imAnimal;
        [SerializeField]
        private catchSumupUI sumUI;
        [SerializeField]
        private circlesUI circlesUi;
        [SerializeField]
        private AnimalsNumberUI animalsNumberUI;

        /// <summary>
        /// Reset runs in the editor when the component is added or reset, and expects a child
        /// "Next" that has a child "animal" carrying an Image.
        /// </summary>
        void Reset()
        {
            Transform next = this.transform.Find("Next");
            next = next.Find("animal");
            imAnimal = next.GetComponent<Image>();
        }


        /// <summary>
        /// The summary panel is hidden before the counters are shown, and circleNum sets how many
        /// rope loops the counter starts with.
        /// </summary>
        public void InitUI(int circleNum)
        {
            sumUI.ActiveSumUp(false);
            animalsNumberUI.ActiveAnimals(true);
            circlesUi.ActiveCircles(true); 
            circlesUi.Init(circleNum); //绳套个数
        }

        public void IncreaseValue(float var)
        {
            
        }

        public void ReduceValue(float var)
        {
            
        }

        public void HideScroll()
        {
        }

        public void ShowScroll()
        {
        }

        /// <summary>
        /// Rounds the remaining time up before splitting it, so a partial second still shows: 90.2
        /// becomes 91, which is 1 minute and 31 seconds, shown as "1:31".
        /// </summary>
        public void SetTime(float time)
        {
            if (txTime!=null)
            {
                var total = Mathf.CeilToInt(time);
                var min = total / 60;
                var sec = total % 60;
                txTime.text = min + ":" + sec;
            }
        }

        public void SetCatchedNum(int[] nums)
        {
            if (animalsNumberUI!=null)
                animalsNumberUI.ShowAnimalNum(nums);
        }

        public void SetCircleNum(int num)
        {
            if (circlesUi != null)
            {
                // The count is passed straight to HideCircle, which decides what it means for the
                // displayed loops.
                circlesUi.HideCircle(num);
            }
        }

        public void ShowNext(Sprite sprite)
        {
            if(imAnimal!=null)
                imAnimal.sprite = sprite;
        }

        public void ShowSumValue(CatchStatInfo[] infos)
        {
            if (sumUI != null)
            {
                sumUI.SetSumUpValue(infos);
            }
            
        }

        /// <summary>
        /// Unlike the neighbouring setters this has no null check, so sumUI must be assigned before
        /// rewards are shown.
        /// </summary>
        public void ShowRewards(List<IdCount> rewards)
        {
            sumUI.SetRewards(rewards);
        }

        public void SetTextStr(string finish, string esc)
        {
            if (sumUI != null)
            {
                sumUI.SetText(finish, esc);
            }
        }

        public void ActiveSumUp(bool active)
        {
            if (sumUI != null)
            {
                sumUI.ActiveSumUp(active);
            }
        }

        public void ActiveAnimalNumbers(bool active)
        {
            if (animalsNumberUI != null)
            {
                animalsNumberUI.ActiveAnimals(active);
            }
        }

        /// <summary>
        /// Closing the game goes through CatchCowAdaptor.Exit rather than through this view.
        /// </summary>
        public void ExitGame()
        {
            CatchCowAdaptor.Instance.Exit();
        }
    }
}
