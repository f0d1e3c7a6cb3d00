using System.Collections.Generic;
using Cyrivan.ActorNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Notices in the middle of the screen, one after another: each shows for showTime, then the
    /// next one queued comes.
    /// </summary>
    public class CenterInfoQueueManager : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI info;
        [SerializeField]
        float showTime = 2f;

        Queue<string> queue = new Queue<string>();
        float left;

        /// <summary>
        /// Queues the level the player reached (Text 900010 holds {0} for it).
        /// </summary>
        public void ShowLevelUp(BasicActorAttrGroup oldAttr, BasicActorAttrGroup newAttr, int curLevel)
        {
            queue.Enqueue(string.Format(TextMgr.GetStr(900010), curLevel));
        }

        void Update()
        {
            if (left > 0f)
            {
                left -= Time.unscaledDeltaTime;
                if (left > 0f)
                {
                    return;
                }
                info.gameObject.SetActive(false);
            }
            if (queue.Count > 0)
            {
                info.text = queue.Dequeue();
                info.gameObject.SetActive(true);
                left = showTime;
            }
        }
    }
}
