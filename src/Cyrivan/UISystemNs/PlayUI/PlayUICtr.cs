/*
 * Main gameplay HUD. It shows health and stamina bars with numeric texts, the level, a key hint
 * for the held item and a bag-full warning, and it exposes its crosshair image to AimSystem
 * through ICrosshair. Update rereads the player each frame. Texts, the drop flash and the
 * low-value blink are recomputed only when a current or max value differs from the cached copy.
 * The bag check runs from FixedUpdate about every half second instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs.UIBase.KeyHint;
using Cyrivan.AimSystemNs;
using WhiteCat.Tween;
namespace Cyrivan.UISystemNs.PlayUI
{
    public class PlayUICtr : MonoBehaviour, ICrosshair
    {
        [SerializeField] PlayerItemBarCtr itembar;
        [SerializeField] UISlider HealthBar;
        [SerializeField] UISlider StaminaBar;

        [SerializeField] Image crossHair;
        [SerializeField] Tweener hpBarTween;
        [SerializeField] Tweener cpBarTween;
        [SerializeField] Tweener hpBlinkBarTween;
        [SerializeField] Tweener cpBlinkBarTween;
        [SerializeField] TMPro.TextMeshProUGUI level;
        [SerializeField] TMPro.TextMeshProUGUI hpText;
        [SerializeField] TMPro.TextMeshProUGUI spText;

        [SerializeField] private UIKeyHintSingle leftHint;

        [SerializeField] GameObject bagFullWarning;

        // 血量和饱食度
        int curHp = -1;
        /// <summary>
        /// -1 marks nothing shown yet, so any differing reading on the first FreshInfo writes the
        /// texts.
        /// </summary>
        int maxHp = -1;
        int curSp = -1;
        int maxSp = -1;
        int curLevel = -1;

        float timer = 0f;           // fixedUpdate 中使用的计时器
        const float interval = 0.5f; // 自上次触发事件后间隔指定时间后刷新显示

        bool ICrosshair.Active
        {
            get { return crossHair.gameObject.activeSelf; }
            set {
                // Calls SetActive only when the state actually changes.
                if (crossHair.gameObject.activeSelf != value)
                    crossHair.gameObject.SetActive(value);
            }
        }
        Color ICrosshair.Color
        {
            get { return crossHair.color; }
            set { crossHair.color = value; }
        }
        Vector3 ICrosshair.Scale
        {
            get { return crossHair.rectTransform.localScale; }
            set { crossHair.rectTransform.localScale = value; }
        }

        void OnEnable()
        {
            FreshKeyHint();
        }
        private void Start()
        {
            FreshInfo();
            // Registers this HUD as the crosshair that AimSystem drives.
            Module<AimSystem>.Self.SetCrosshair(this);
        }

        private void Update()
        {
            FreshInfo();
            FreshKeyHint();
        }

        void FixedUpdate()
        {
            timer += Time.fixedDeltaTime;
            // Subtracting the interval keeps the leftover time, so the check fires about every 0.5
            // s without accumulating drift.
            if (timer > interval)
            {
                timer -= interval;
                FreshInfoInterval();
            }
        }

        void FreshKeyHint()
        {
            // With no hold manager, the hint is simply hidden.
            if (Module<HoldNs.HoldMgr>.Self == null)
            {
                leftHint.gameObject.SetActive(false);
                return;
            }

            var tooltip = Module<HoldNs.HoldMgr>.Self.GetTooltips();
            if (tooltip != null)
            {
                leftHint.gameObject.SetActive(true);

                // Copies the tooltip's text and per-device key fields into the hint's description,
                // then assigns the description back through Desc.
                var description = leftHint.Desc;
                description.keyInfo = tooltip.description;
                description.pcKeyType = tooltip.PcKey;
                description.ps4Key = tooltip.ps4Key;
                description.xboxKey = tooltip.xboxKey;
                description.pcKeyName = tooltip.PcKeyName;
                leftHint.Desc = description;
            }
            else
            {
                leftHint.gameObject.SetActive(false);
            }
        }

        void FreshInfoInterval()
        {
            // The warning is shown only when the count of free slots is zero.
            if (Module<Player>.Self.bag.GetFreeSlotCount(true) == 0)
            {
                bagFullWarning.SetActive(true);
            }
            else
            {
                bagFullWarning.SetActive(false);
            }
        }

        void FreshInfo()
        {
            StaminaBar.Value = Module<Player>.Self.StaminaPercent;
            HealthBar.Value = Module<Player>.Self.actor.hpPercent;

            // Runs only when current or max HP differs from the last values shown.
            if (curHp != Module<Player>.Self.actor.intHp || maxHp != Module<Player>.Self.actor.attribute.Data.HpMax)
            {
                // Only a drop plays the flash; for example 80 to 65 flashes, while a heal or a
                // change to max HP alone does not.
                if (curHp > Module<Player>.Self.actor.intHp)
                {
                    DoTween(hpBarTween);
                }
                curHp = Module<Player>.Self.actor.intHp;
                maxHp = (int)Module<Player>.Self.actor.attribute.Data.HpMax;

                hpText.text = curHp + "/" + maxHp;

                // The threshold is an absolute 20 HP, not a percentage. Above it the blink is
                // switched to RecoverAndEnd but is not disabled here.
                if(curHp <= 20)
				{
                    hpBlinkBarTween.enabled = true;
                    hpBlinkBarTween.playMode = WhiteCat.Tween.PlayMode.Forward;
                }
                else
				{
                    hpBlinkBarTween.playMode = WhiteCat.Tween.PlayMode.RecoverAndEnd;
                }
            }

            if (curSp != Module<Player>.Self.actor.intCp || maxSp != Module<Player>.Self.actor.attribute.Data.CpMax)
            {
                // Same rule as HP: only a drop in Cp plays a copy of the Cp flash tween.
                if (curSp > Module<Player>.Self.actor.intCp)
                {
                    DoTween(cpBarTween);
                }
                curSp = Module<Player>.Self.actor.intCp;
                maxSp = (int)Module<Player>.Self.actor.attribute.Data.CpMax;

                spText.text = curSp + "/" + maxSp;

                if (curSp <= 20)
                {
                    cpBlinkBarTween.enabled = true;
                    cpBlinkBarTween.playMode = WhiteCat.Tween.PlayMode.Forward;
                }
                else
				{
                    cpBlinkBarTween.playMode = WhiteCat.Tween.PlayMode.RecoverAndEnd;
                }

            }
            // The level text is rebuilt only when the level changes.
            if(curLevel != Module<Player>.Self.ActorLevel)
            {
                curLevel = Module<Player>.Self.ActorLevel;
                level.text = "Lv." + curLevel;
            }

        }

        /// <summary>
        /// Plays one Cp drop flash on request, without any change in Cp.
        /// </summary>
        [ExposeMethod]
        void Test()
        {
            DoTween(cpBarTween);
        }

        // copy一份，再继续播动画，防止copy后的动画与原有的重合
        void DoTween(Tweener tweener)
        {       
            // Each call makes a separate clone under the same parent and plays it, leaving the
            // template untouched. The clone destroys itself once its forward run reaches the end,
            // so rapid drops give overlapping, independent flashes.
            var obj = GameUtils.AddChild(tweener.transform.parent.gameObject, tweener.gameObject);
            // Sibling index 3 sets where the clone draws among the parent's children; later
            // siblings draw over it.
            obj.transform.SetSiblingIndex(3);
            obj.transform.localPosition = tweener.transform.localPosition;
            var tween = obj.GetComponent<Tweener>();
            tween.enabled = true;
            tween.onForwardToEnding += () =>
            {
                Destroy(obj);
            };
        }
    }
}
