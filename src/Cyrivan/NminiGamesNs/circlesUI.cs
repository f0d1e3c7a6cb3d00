using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The catch-cow HUD's rope icons: one per rope, hidden as the ropes are used.
    /// </summary>
    public class circlesUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject circle;

        readonly List<GameObject> circles = new List<GameObject>();

        public void ActiveCircles(bool active)
        {
            gameObject.SetActive(active);
        }

        public void Init(int count)
        {
            for (int i = 0; i < circles.Count; i++)
            {
                Destroy(circles[i]);
            }
            circles.Clear();
            for (int i = 0; i < count; i++)
            {
                GameObject icon = GameUtils.AddChild(gameObject, circle);
                icon.SetActive(true);
                circles.Add(icon);
            }
        }

        /// <summary>
        /// With num ropes left, the icon of the rope just used (index num) goes.
        /// </summary>
        public void HideCircle(int num)
        {
            if (num >= 0 && num < circles.Count)
            {
                circles[num].SetActive(false);
            }
        }
    }
}
