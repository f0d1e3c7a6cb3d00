using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The shopkeeper beside the NPC store: head picture and what they say; a line said for a
    /// time goes back to their default line after it.
    /// </summary>
    public class Store_Npc_Info : MonoBehaviour
    {
        [SerializeField]
        Image head;
        [SerializeField]
        TextMeshProUGUI dialog;

        string defaultDialog = string.Empty;
        float left;

        public void SetHead(string spritePath)
        {
            head.sprite = UIUtils.GetSpriteByPath(spritePath);
        }

        public void SetDefaultDialog(string text)
        {
            defaultDialog = text;
            dialog.text = text;
        }

        public void ShowDialog(string text, float time)
        {
            dialog.text = text;
            left = time;
        }

        void Update()
        {
            if (left > 0f)
            {
                left -= Time.unscaledDeltaTime;
                if (left <= 0f)
                {
                    dialog.text = defaultDialog;
                }
            }
        }
    }
}
