using System;
using Cyrivan.MessageSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The player guide's tips, on its part of the HUD. "PlayerGuideImage" (the tip's content id
    /// and a setter for the action that removes it) adds a Prefabs/PlayerGuideImage showing the
    /// content's picture, Sprites/PlayerGuide/(id), and hands the setter the tip's removal.
    /// </summary>
    public class PlayerGuideImageCtr : MonoBehaviour
    {
        void Awake()
        {
            MessageManager.Instance.Subscribe("PlayerGuideImage", Show);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("PlayerGuideImage", Show);
        }

        void Show(object[] args)
        {
            GameObject tip = GameUtils.AddChild(gameObject, "Prefabs/PlayerGuideImage");
            tip.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/PlayerGuide/" + args[0]);
            ((Action<Action>)args[1])(() => Destroy(tip));
        }
    }
}
