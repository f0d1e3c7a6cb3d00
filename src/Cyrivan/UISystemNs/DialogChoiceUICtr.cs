using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The talk panel with choices: a line of text, then one button per choice, or the next button
    /// when there are none. A click hands the choice's index (0 for next) to the callback of the
    /// line shown.
    /// </summary>
    public class DialogChoiceUICtr : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI content;
        [SerializeField]
        Button nextButton;
        [SerializeField]
        Button[] choiceButtons;

        Action<int> callBack;

        void Awake()
        {
            nextButton.onClick.AddListener(() => Choose(0));
            for (int i = 0; i < choiceButtons.Length; i++)
            {
                int index = i;
                choiceButtons[i].onClick.AddListener(() => Choose(index));
            }
        }

        /// <summary>
        /// The screen comes up a frame after the line it opens for is shown, so that line's
        /// callback is kept.
        /// </summary>
        public void BeforeEnable()
        {
        }

        public void BeforeDisable()
        {
            callBack = null;
        }

        /// <summary>
        /// o is the text, the choices (a string array, or null for none), the Action&lt;int&gt;
        /// callback and the speaking actor's id.
        /// </summary>
        public void ShowDialogChoice(object[] o)
        {
            content.text = o[0] as string;
            string[] choices = o[1] as string[];
            callBack = o[2] as Action<int>;
            int count = choices == null ? 0 : choices.Length;
            for (int i = 0; i < choiceButtons.Length; i++)
            {
                choiceButtons[i].gameObject.SetActive(i < count);
                if (i < count)
                {
                    choiceButtons[i].GetComponentInChildren<TextMeshProUGUI>(true).text = choices[i];
                }
            }
            nextButton.gameObject.SetActive(count == 0);
        }

        public void Choose(int index)
        {
            if (callBack != null)
            {
                callBack(index);
            }
        }
    }
}
