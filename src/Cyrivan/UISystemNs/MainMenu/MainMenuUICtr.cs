using System;
using UnityEngine;

namespace Cyrivan.UISystemNs.MainMenu
{
    /// <summary>
    /// The in-game main menu: one page per MainMenuPage (pages, by page), nextPage shown when it
    /// opens. A page that implements IMainMenuUI may hold the menu: it is asked before the page
    /// changes or the menu closes.
    /// </summary>
    public class MainMenuUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] pages;

        [NonSerialized]
        public MainMenuPage nextPage = MainMenuPage.Package;

        public MainMenuPage curPage { get; private set; }

        void Awake()
        {
            curPage = MainMenuPage.max;
        }

        void OnEnable()
        {
            ShowPage(nextPage, false);
        }

        /// <summary>
        /// With ask, the page showing may first finish what it is doing (and change the page
        /// itself when done).
        /// </summary>
        public void ShowPage(MainMenuPage page, bool ask)
        {
            IMainMenuUI cur = CurUI;
            if (ask && cur != null && !cur.CanChangePage)
            {
                cur.ChangePageProcess(() => ShowPage(page, false));
                return;
            }
            curPage = page;
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].SetActive(i == (int)page);
            }
        }

        /// <summary>
        /// Closes the menu, unless the page showing has something to close first.
        /// </summary>
        public void Exit()
        {
            IMainMenuUI cur = CurUI;
            if (cur != null && !cur.CanEsc)
            {
                cur.EscProcess();
                return;
            }
            UIStateMgr.Instance.PopState();
        }

        IMainMenuUI CurUI
        {
            get
            {
                return curPage == MainMenuPage.max ? null : pages[(int)curPage].GetComponent<IMainMenuUI>();
            }
        }
    }
}
