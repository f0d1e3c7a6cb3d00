/*
 * Character-creation screen that switches between sub-pages and handles name editing, randomizing,
 * sex switching, confirm, reset and exit. A page change moves the camera, updates the tab display
 * and raises a mask, then hides the current sub-page. When that page's OnEnd fires, the next page
 * is shown, and the mask drops on its OnShow. Sex switching keeps one appearance-data cache per
 * sex so each look can be restored. Message subscriptions made in Awake are removed in OnDestroy.
 */
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs.UIBase;
using Cyrivan.AppearNs;
using PETools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;

namespace Cyrivan.UISystemNs.CustomActor
{
    public class CustomActorUI : CustomActorUIBase
    {
        public TMP_InputField nameInput;
        public TextMeshProUGUI nameDisplay;
        [SerializeField]
        System.Collections.Generic.List<CustomActorUISubPage> subPages;
        [SerializeField]
        System.Collections.Generic.List<CustomActorUIIconDisplay> subPagesDisplay;
        [SerializeField]
        UITabTween tabTween;
        [SerializeField]
        CustomActorUIIconSexSwitch iconSexSwitch;
        [SerializeField]
        TextMeshProUGUI titleText;
        [SerializeField]
        int[] titleTransId;
        [SerializeField]
        Image maskImg;
        [SerializeField]
        Mask mask;

        /// <summary>
        /// Appearance data cached per sex the first time the player switches away from it. SetSex
        /// reapplies the cache when switching back.
        /// </summary>
        AppearData manTempData;
        AppearData womanTempData;

        /// <summary>
        /// -1 means no page shown yet, so the first ChangeTopMenu(0) call is not rejected as a
        /// repeat of the current index.
        /// </summary>
        int curSubPageIndex = -1;

        CustomActorUISubPage curShowSubPage;

        bool isEditingNameByKeyboard = false;

        bool isSubPageTweening = false;

        protected override void Awake()
        {
            base.Awake();
            mask.enabled = false;
            maskImg.enabled = false;
            curSexIsMan = Module<Player>.Self.IsMan;
            iconSexSwitch.SetSex(curSexIsMan);
            MessageManager.Instance.Subscribe("UIBaseTab", TopMenu);
            MessageManager.Instance.Subscribe("UIOtherPlayerEditUIRandom", Random);
        }

        void Random(object[] obj)
        {
            Random();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MessageManager.Instance.Unsubscribe("UIBaseTab", TopMenu);
            MessageManager.Instance.Unsubscribe("UIOtherPlayerEditUIRandom", Random);
        }

        protected override void Start()
        {
            // Called before base.Start because base.Start runs CorrectAttrs, which dereferences
            // curShowSubPage. The first page change assigns that field synchronously.
            ChangeTopMenu(0);
            base.Start();
            nameInput.onEndEdit.AddListener(SetName);
            for (int i = 0; i < subPages.Count; ++i)
            {
                subPages[i].NeedBuildMesh += BuildMesh;
            }
        }

        public void TopMenu(object[] o)
        {
            // A negative value in o[0] moves one page left, anything else one page right. Moves
            // past the first or last page are ignored.
            bool isleft = (int)o[0] < 0;
            if (isleft && curSubPageIndex > 0)
            {
                ChangeTopMenu(curSubPageIndex - 1);
            }
            if (!isleft && curSubPageIndex < subPages.Count - 1)
            {
                ChangeTopMenu(curSubPageIndex + 1);
            }
        }
        void Update()
        {
            if (Module<Player>.Self.actor != null)
            {
                // The input text is refreshed from the player name only while the field is
                // unfocused, so typing is not overwritten each frame.
                if (!nameInput.isFocused)
                {
                    nameInput.text = Module<Player>.Self.ActorName;
                }
                nameDisplay.text = Module<Player>.Self.ActorName;
            }
            // Closes keyboard name editing if the active input device stops being mouse and
            // keyboard.
            if (isEditingNameByKeyboard && Singleton<InputDeviceDetector>.Instance.CurDevice != InputSolutionNs.InputDevice.MouseKeyboard)
            {
                EnableInputField(false);
            }
        }

        [ExposeMethod]
        public void ChangeTopMenu(int index)
        {
            // Requests are dropped while the camera or a page transition is animating, or when the
            // page is already shown, so transitions never overlap.
            if (cameraTweening || isSubPageTweening || curSubPageIndex == index)
            {
                return;
            }
            if (curSubPageIndex >= 0)
            {
                subPagesDisplay[curSubPageIndex].CurrentShow = false;
            }
            curSubPageIndex = index;
            SetCamera(curSubPageIndex);
            subPagesDisplay[curSubPageIndex].CurrentShow = true;
            tabTween.ChangeTab(curSubPageIndex);
            isSubPageTweening = true;
            mask.enabled = true;
            maskImg.enabled = true;
            // On the first call no page is visible, so the new page is shown at once. Later calls
            // wait for the old page's OnEnd before showing the next one.
            if (curShowSubPage != null)
            {
                HideLastSubPage();
            }
            else
            {
                curShowSubPage = subPages[curSubPageIndex];
                ShowCurrentSubPage();
            }
        }

        void HideLastSubPage()
        {
            curShowSubPage.Hide();
            curShowSubPage.OnEnd += HideSubPageEnd;
        }

        void HideSubPageEnd()
        {
            // The handler removes itself so it fires only once per transition.
            curShowSubPage.OnEnd -= HideSubPageEnd;
            curShowSubPage.gameObject.SetActive(false);
            curShowSubPage = subPages[curSubPageIndex];
            ShowCurrentSubPage();
        }

        void ShowCurrentSubPage()
        {
            // Page switching unblocks here as soon as the new page starts showing. The input mask
            // stays up until its OnShow arrives.
            isSubPageTweening = false;
            titleText.text = TextMgr.GetStr(titleTransId[curSubPageIndex]);
            curShowSubPage.gameObject.SetActive(true);
            curShowSubPage.Show(curSexIsMan, data);
            curShowSubPage.OnShow += ShowSubPageEnd;
        }

        void ShowSubPageEnd()
        {
            curShowSubPage.OnShow -= ShowSubPageEnd;
            mask.enabled = false;
            maskImg.enabled = false;
        }

        void SetName(string str)
        {
            nameDisplay.text = str;
            if (Module<Player>.Self != null)
            {
                Module<Player>.Self.ActorName = str;
            }
            EnableInputField(false);
        }

        public void EnableInputField(bool enable)
        {
            if (enable)
            {
                // Editing is opened only for mouse and keyboard; with other devices, enable does
                // nothing.
                if (Singleton<InputDeviceDetector>.Instance.CurDevice == InputSolutionNs.InputDevice.MouseKeyboard)
                {
                    isEditingNameByKeyboard = true;
                    nameInput.gameObject.SetActive(true);
                    nameDisplay.gameObject.SetActive(false);
                    nameInput.ActivateInputField();
                }
            }
            else
            {
                if (isEditingNameByKeyboard)
                {
                    isEditingNameByKeyboard = false;
                    nameInput.gameObject.SetActive(false);
                    nameDisplay.gameObject.SetActive(true);
                }
            }
        }



        [ExposeMethod]
        public void Random()
        {
            // Randomizes the appearance data and the archive for the current sex. It then corrects
            // the page attributes, refreshes skin through the unit selector and rebuilds the mesh,
            // in that order.
            data.Random();
            Module<CustomActorAppearArchiveModule>.Self.Random(curSexIsMan);
            CorrectAttrs();
            CustomActorUnitSelector.FreshNudeSkin();
            BuildMesh();
        }

        public void SetSex(bool man)
        {
            // Does nothing when the requested sex is already current.
            if (curSexIsMan != man)
            {
                curSexIsMan = man;
                Module<Player>.Self.SetGender(man ? Gender.Male : Gender.Female);
                var actorEquip = Module<Player>.Self.actor.GetComponent<ActorEquip>();
                if (actorEquip != null)
                {
                    // Example: switching from man to woman stores the current data as manTempData
                    // only if that cache is empty. It applies womanTempData if one exists, and
                    // data is then reread from ActorEquip.
                    if (!curSexIsMan)
                    {
                        if (manTempData == null)
                        {
                            manTempData = data;
                        }
                        if (womanTempData != null)
                        {
                            actorEquip.SetAppearData(womanTempData);
                        }
                    }
                    else
                    {
                        if (womanTempData == null)
                        {
                            womanTempData = data;
                        }
                        if (manTempData != null)
                        {
                            actorEquip.SetAppearData(manTempData);
                        }
                    }
                    data = actorEquip.CurApearData;
                }
                iconSexSwitch.SetSex(curSexIsMan);
                curShowSubPage.RenewData(curSexIsMan, data);
                CorrectAttrs();
                Module<Player>.Self.HoldExtraItem(null);
                // The mesh rebuild is deferred by one frame through the coroutine rather than run
                // immediately.
                StartCoroutine(BuildMeshNextFram());
            }
        }

        protected override void CorrectAttrs()
        {
            curShowSubPage.CorrectAttr();
        }

        public override void Confirm()
        {
            Module<AudioNs.AudioModule>.Self.PlayEffect2D(68, false);
            // Confirmation is refused with a tip if the name contains a flagged word, or if the
            // character count check fails. Only then is the state popped and the game entered.
            if(GreenBar(nameInput.text))
            {
                UIUtils.ShowTipsMode2(TextMgr.GetStr(100501), Color.white, 1.5f);
                return;
            }
            if(Module<Ccc.GameMgr>.Self.CheckTooManyCharacters())
            {
                UIUtils.ShowTipsMode2(TextMgr.GetStr(100901), Color.white, 1.5f);
                return;
            }
            UIStateMgr.Instance.PopState();
            Module<Ccc.GameMgr>.Self.NewGameEnterGaming();
        }

        public bool GreenBar(string str)
        {
            return Module<GreenBarNs.GreenBarModule>.Self.HasDirtyWord(str);
        }

        public override void EscToMenu()
        {
            Module<AudioNs.AudioModule>.Self.PlayEffect2D(68, false);
            // ExitGaming runs only if the choice dialog invokes the callback passed in the first
            // argument slot.
            System.Action onCancel = () =>
            {
                Module<Ccc.GameMgr>.Self.ExitGaming();
            };
            MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] { onCancel, null, null, null, TextMgr.GetStr(100515), false });
        }

        public override void ResetToDefault()
        {
            Module<AudioNs.AudioModule>.Self.PlayEffect2D(68, false);
            System.Action onOk = DoReset;
            MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] { onOk, null, null, null, TextMgr.GetStr(100802), false });
        }

        /// <summary>
        /// Resets equipment, sets the hair and head archive indices to 0 for the current sex and
        /// refreshes skin. It then sets _UseDither to 0 on the renderer's materials immediately and
        /// again in a rebuild one frame later, before resetting the page.
        /// </summary>
        protected void DoReset()
        {
            Module<Player>.Self.actor.GetComponent<ActorEquip>().ResetToDefault();
            Module<CustomActorAppearArchiveModule>.Self.SetIndex(0, AppearPartEnum.Hair, curSexIsMan);
            Module<CustomActorAppearArchiveModule>.Self.SetIndex(0, AppearPartEnum.Head, curSexIsMan);
            Module<Player>.Self.FreshNudeSkin(false);

            Material[] materials = Module<Player>.Self.actor.modelRoot.GetComponentInChildren<SkinnedMeshRenderer>().materials;
            for (int i = 0; i < materials.Length; ++i)
            {
                materials[i].SetFloat("_UseDither", 0f);
            }
            CorrectAttrs();
            StartCoroutine(BuildMeshNextFram());
            curShowSubPage.Default();
        }
    }
}
