using System;
using UnityEngine;

namespace Cyrivan.UISystemNs.UIBase
{
    /// <summary>
    /// Turns a book-like screen's pages: checkPage (the screen's) moves its page and says
    /// whether there was one; a turn then raises start and end with the direction and the page
    /// turned.
    /// </summary>
    public class UIPageTurning : MonoBehaviour
    {
        [SerializeField]
        GameObject turningPage;

        public Func<bool, bool> checkPage;

        public event Action<bool, GameObject> OnPageTurningStart;
        public event Action<bool, GameObject> OnPageTurningEnd;

        public void TurnPage(bool next)
        {
            if (checkPage != null && !checkPage(next))
            {
                return;
            }
            if (OnPageTurningStart != null)
            {
                OnPageTurningStart(next, turningPage);
            }
            if (OnPageTurningEnd != null)
            {
                OnPageTurningEnd(next, turningPage);
            }
        }
    }
}
