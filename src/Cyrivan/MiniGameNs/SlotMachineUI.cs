/*
 * Screen overlay for the slot machine. Each frame, every UI button is placed over its 3D button
 * model, paired by list index with GetButtonTransforms, through MiniGameUITools, and the reward
 * labels refresh when the bet changes. Clicks are forwarded to SlotMachineCenter by the button's
 * GameObject name, so the names must be "A", "B", "C" or "Start". When a click pushes switchFlag
 * past 3, Again is called with that button's index.
 */
using Cyrivan.ItemSystem;
using Cyrivan.NminiGamesNs;
using Cyrivan.UISystemNs;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.MiniGameNs
{
    public class SlotMachineUI : MonoBehaviour
    {
        [System.Serializable]
        private class RewardIcon
        {
            [SerializeField] private TextMeshProUGUI Text;
            [SerializeField] private int Type;
            private int probeTypeTemp;
            /// <summary>
            /// Bet tier as used by the reward lookup: 0 with no bet, 1..3 for A..C.
            /// </summary>
            [SerializeField] int ProbeType { get { return SlotMachineCenter.Self.ProbeType + 1; } }
            public void ShowMsg()
            {
                // The label is queried again only when the tier changes; the cache is updated only
                // when a reward was found, so an empty lookup is retried each frame.
                if (probeTypeTemp != ProbeType)
                {
                    List<ItemObject> list = MiniGameRewardMgr.GetSlotMachineReward(Type, ProbeType);
                    if (list.Count > 0)
                    {
                        Text.text = list[0].Number.ToString();
                        probeTypeTemp = ProbeType;
                    }
                }
            }
            public void Start()
            {
                // -1 never equals a tier, so the first ShowMsg always queries.
                probeTypeTemp = -1;
            }
        }
        [SerializeField] List<Button> buttons;
        [Header("RewardIcon配置")]
        [SerializeField] List<RewardIcon> rewardIcons;
        private List<Transform> buttonsTransforms;   //用来装button的transform

        public void Esc()
        {
            SlotMachineCenter.Self.Exit();
        }
        private void Start()
        {
            InitialzedButtons();
        }
        private void InitialzedButtons()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // Clears earlier listeners so that a second Start does not register duplicate
                // handlers.
                buttons[i].onClick.RemoveAllListeners();
                // Each closure captures its own copy, because all iterations of the for loop share
                // the variable i.
                int val = i;
                buttons[i].onClick.AddListener(() =>
                  {
                      if (buttons[val].transform.name.Equals("Start"))
                      {
                          // The Start button's component is disabled for one second; Recover then
                          // re-enables every button.
                          Pause(1f, buttons[val]);
                      }
                      if (SlotMachineCenter.Self.ButtonClick(buttons[val].transform.name))
                          EvaluateAgain(val);
                  });
            }
            // Update indexes this list with the button index, so both lists must have the same
            // order and at least as many models as buttons.
            buttonsTransforms = SlotMachineCenter.Self.GetButtonTransforms();

            for (int i = 0; i < rewardIcons.Count; i++)
            {
                rewardIcons[i].Start();
            }
        }
        private void EvaluateAgain(int index)
        {
            if (SlotMachineCenter.Self.switchFlag > 3)
            {
                for (int i = 0; i < buttons.Count; i++)
                    buttons[i].enabled = true;
                SlotMachineCenter.Self.Again(index);
            }
        }
        private void Pause(float pauseTime, Button button)
        {
            button.enabled = false;
            Invoke("Recover", pauseTime);
        }
        private void Recover()
        {
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].enabled = true;
        }
        private void Update()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                RectTransform  rectTransform = buttons[i].transform.GetComponent<RectTransform>();
                rectTransform.localPosition = MiniGameUITools.ConverWorldPosToUI(buttonsTransforms[i].position);
            }
            for (int i = 0; i < rewardIcons.Count; i++)
            {
                rewardIcons[i].ShowMsg();
            }
        }
    }
}
