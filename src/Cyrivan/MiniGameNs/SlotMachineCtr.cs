/*
 * Runs one slot machine round by round. A bet button (A, B or C) charges money, records the bet in
 * RateProbe and starts every reel. Each press of Start stops the next reel and writes its symbol
 * digit into resExperission. Once Again has hooked Restart to a reel's stop event, Restart pays
 * rewards for the three-character result, plays win or fail feedback and resets. switchFlag holds
 * the stage: 0 idle, 1 after a bet, then 2, 3, 4 after each Start press. Enter must run before
 * ButtonClick because it builds the button table, and effectMgr switches the effects and audio for
 * each stage.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.UISystemNs;
using Cyrivan.ItemSystem;
using Cyrivan.NminiGamesNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.ModuleNs;
using Cyrivan.AudioNs;
using Cyrivan.InputSolutionNs;
using TMPro;

namespace Cyrivan.MiniGameNs
{
    public class SlotMachineCtr : MonoBehaviour
    {
        /// <summary>
        /// Manual lets a reel settle on the next symbol boundary; FakeManual steers reels to
        /// symbols taken from a randomly chosen MiniGameRewardMgr entry.
        /// </summary>
        public enum HandleType
        {
            Manual,
            FakeManual
        }

        [SerializeField] private Transform cansTransform;
        [SerializeField] private SlotMachineScroller scroller;
        [SerializeField] private HandleType type = HandleType.Manual;
        //UI相关的模型
        [SerializeField] private List<Transform> buttonTransforms;
        /// <summary>
        /// Pressed-state models, paired by index with buttonTransforms; the model at index
        /// RateProbe is shown pressed when a bet starts.
        /// </summary>
        [SerializeField] private List<Transform> buttonTransformsDown;
        //中间Start担负触发stop的操作
        [SerializeField] private Animator gameButtonAnim;
        /// <summary>
        /// Amounts passed to ConsumeMoney, indexed by RateProbe: bet A uses -5, B uses -10 and C
        /// uses -50 unless the inspector overrides them.
        /// </summary>
        [SerializeField] List<int> moneyRate = new List<int> { -5, -10, -50 };
        [SerializeField] private List<GameObject> buttonEffects;
        [SerializeField] private List<GameObject> rollEffects;
        [SerializeField] private GameObject gamePlayEffect;
        [SerializeField] private GameObject gameButtonEffect;
        [SerializeField] private GameObject winEffect;
        [SerializeField] private GameObject winEffect_2;
        [SerializeField] private ParticleSystem GameButtonClickEffect;
        [SerializeField] private float UpDurationTime;
        [SerializeField] private AnimationCurve Curve;
        [SerializeField] private ParticleSystem RewardEfffect;
        private const int ButtonAudioID = 43003;
        private const int StartAudioID = 43004;
        private const int FailAudioID = 43005;
        private const int SpeciallWindAudioID = 43007;
        private const int WinAudioID = 43006;
        private const int PlayingAudioID = 43008;
        #region   boll  自身需要的参数
        Dictionary<string, System.Func<bool>> buttonsEvent;
        GameObject uiobj;
        /// <summary>
        /// Stage of the round: 0 idle, 1 reels spinning after a bet, 2..4 after one, two or three
        /// Start presses; Restart sets it back to 0.
        /// </summary>
        [HideInInspector] public int switchFlag = 0;
        /// <summary>
        /// Index of the chosen bet into moneyRate, or -1 when none; Restart passes RateProbe + 1 as
        /// the reward tier.
        /// </summary>
        private int RateProbe = -1;  // -1,0,1,2
        /// <summary>
        /// One char per reel: '?' until that reel is stopped, then the stopped symbol index as a
        /// digit character.
        /// </summary>
        private char[] resExperission = new char[3] { '?', '?', '?' };
        private int rewardCountTemp;
        private int currentRewardCount;
        private float speedF;
        /// <summary>
        /// True while the win particle chain may go on; a new round start or Restart clears it,
        /// which ends StartEffect's chain.
        /// </summary>
        private bool interupt;
        #endregion
        private enum effectSolution
        {
            Intro = 0,
            Start,
            Playing,
            Win,
            SpeciallWin,
        };
        public event System.Action eventEnter;
        public event System.Action eventExit;

        #region  内部操作
        public int ProbeType { get { return RateProbe; } }
        /// <summary>
        /// Instantiates the SlotMachineUI prefab under the UI root and centres it; Exit destroys it
        /// again.
        /// </summary>
        private void LoadUI()
        {
            GameObject src = Resources.Load("Prefabs/SlotMachineUI") as GameObject;
            uiobj = GameUtils.AddChild(UIStateComm.Instance.UiRoot, src);
            uiobj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
        private void InitialzedButtons()
        {
            if (buttonsEvent != null)//只加载一次
                return;
            buttonsEvent = new Dictionary<string, System.Func<bool>>();
            buttonsEvent.Add("A", ClickA);
            buttonsEvent.Add("B", ClickB);
            buttonsEvent.Add("C", ClickC);
            buttonsEvent.Add("Start", ClickGameCenter);
            // Only the raised models are visible at first.
            for (int i = 0; i < buttonTransformsDown.Count; i++)    //隐藏
            {
                buttonTransformsDown[i].gameObject.SetActive(false);
            }
        }
        private bool CheckClickWise()//检测点击顺序
        {
            // Accepts a Start press only while switchFlag is 1..3, so there is none before a bet
            // and at most three per round, one per reel; the increment happens before the caller
            // reads switchFlag - 2 as the reel index.
            if (scroller == null || switchFlag < 1 || switchFlag > 3)
                return false;
            switchFlag++;
            return true;
        }
        /// <summary>
        /// Flips both models of one button, unlike the Up and Down variants, which set a fixed
        /// state.
        /// </summary>
        private void exChangeButtonModel(int index)
        {
            if (buttonTransformsDown.Count <= index || index < 0)
                return;
            if (buttonTransforms[index] == null || buttonTransformsDown[index] == null)
                return;
            this.buttonTransforms[index].gameObject.SetActive(!this.buttonTransforms[index].gameObject.activeSelf);
            this.buttonTransformsDown[index].gameObject.SetActive(!this.buttonTransformsDown[index].gameObject.activeSelf);
        }
        private void UpChangeButtonModel(int index)
        {
            if (buttonTransformsDown.Count <= index || index < 0)
                return;
            if (buttonTransforms[index] == null || buttonTransformsDown[index] == null)
                return;
            this.buttonTransforms[index].gameObject.SetActive(true);
            this.buttonTransformsDown[index].gameObject.SetActive(false);
        }
        private void UpChangeButtonModel()
        {
            // Restores every button to raised, stopping at the shorter list and skipping
            // unassigned pairs.
            for (int i = 0; i < buttonTransforms.Count; i++)
            {
                if (buttonTransformsDown.Count <= i)
                    break;
                if (buttonTransforms[i] == null || buttonTransformsDown[i] == null)
                    continue;
                buttonTransforms[i].gameObject.SetActive(true);
                buttonTransformsDown[i].gameObject.SetActive(false);
            }
        }
        private void DownChangeButtonModel(int index)
        {
            if (buttonTransformsDown.Count <= index || index < 0)
                return;
            if (buttonTransforms[index] == null || buttonTransformsDown[index] == null)
                return;
            this.buttonTransforms[index].gameObject.SetActive(false);
            this.buttonTransformsDown[index].gameObject.SetActive(true);
        }
        /// <summary>
        /// Switches effects and sounds for a stage; Win and SpeciallWin expect the total reward
        /// count as args[0].
        /// </summary>
        private void effectMgr(effectSolution sol, params object[] args)
        {
            switch (sol)
            {
                case effectSolution.Intro:
                    SetActive(false, gamePlayEffect);
                    SetActive(false, gameButtonEffect);
                    SetActive(true, buttonEffects);
                    Module<AudioModule>.Self.StopEffect3D(PlayingAudioID, scroller.transform.position, 0);
                    HideWin();
                    break;
                case effectSolution.Start:
                    SetActive(false, buttonEffects);
                    SetActive(true, gamePlayEffect);
                    SetActive(true, rollEffects);
                    SetActive(true, gameButtonEffect);
                    DownChangeButtonModel(RateProbe);
                    HideWin();
                    // A new round ends any win particle chain that is still running.
                    interupt = false;
                    Module<AudioModule>.Self.PlayEffect2D(StartAudioID, false);
                    // A looping 3D sound at the reels, which the Intro case stops again.
                    Module<AudioModule>.Self.PlayEffect3D(PlayingAudioID, scroller.transform.position, true, 0);
                    break;
                case effectSolution.Playing:
                    // CheckClickWise has already raised switchFlag, so switchFlag - 2 is the reel
                    // just stopped (0..2) and its roll effect is hidden.
                    SetActive(false, rollEffects[switchFlag - 2]);
                    Module<AudioModule>.Self.PlayEffect2D(ButtonAudioID, false);
                    break;
                case effectSolution.Win:
                    WinEffectHandle((int)args[0]);
                    Module<AudioModule>.Self.PlayEffect2D(WinAudioID, false);
                    break;
                case effectSolution.SpeciallWin:
                    WinEffectHandle((int)args[0]);
                    Module<AudioModule>.Self.PlayEffect2D(SpeciallWindAudioID, false);
                    break;
            }
        }
        /// <summary>
        /// 四个按钮的用户交互事件
        /// </summary>
        /// <returns></returns>
        private bool ClickA()
        { if (scroller == null || switchFlag > 0) return false; RateProbe = 0; if (!Module<PlayerOperateModule>.Self.ConsumeMoney(moneyRate[RateProbe])) { RateProbe = -1; return false; } effectMgr(effectSolution.Start); switchFlag = 1; scroller.StartWork(); return true; }
        /// <summary>
        /// ClickA, ClickB and ClickC differ only in the bet index 0, 1 or 2. Each is refused once a
        /// round is underway. If ConsumeMoney fails, RateProbe goes back to -1 and nothing starts;
        /// otherwise the start effects play, switchFlag becomes 1 and the reels spin.
        /// </summary>
        private bool ClickB()
        { if (scroller == null || switchFlag > 0) return false; RateProbe = 1; if (!Module<PlayerOperateModule>.Self.ConsumeMoney(moneyRate[RateProbe])) { RateProbe = -1; return false; } effectMgr(effectSolution.Start); switchFlag = 1; scroller.StartWork(); return true; }
        private bool ClickC()
        { if (scroller == null || switchFlag > 0) return false; RateProbe = 2; if (!Module<PlayerOperateModule>.Self.ConsumeMoney(moneyRate[RateProbe])) { RateProbe = -1; return false; } effectMgr(effectSolution.Start); switchFlag = 1; scroller.StartWork(); return true; }
        private bool ClickGameCenter()
        {
            if (!CheckClickWise())
                return false;
            gameButtonAnim.SetTrigger("Press");
            // Presses 1, 2 and 3 stop reels 0, 1 and 2.
            StopAScroll(switchFlag - 2);
            effectMgr(effectSolution.Playing);
            // Invoke finds UpButton by its name string, so renaming that method breaks the
            // button's return without any compile error.
            Invoke("UpButton", UpDurationTime);
            return true;
        }
        private void UpButton()
        {
            gameButtonAnim.SetTrigger("Up");
            SetActive(true, GameButtonClickEffect.gameObject);
            GameButtonClickEffect.Play();
        }
        private void SetActive(bool logic, List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            { list[i].SetActive(logic); }
        }
        private void SetActive(bool logic, GameObject obj)
        {
            obj.SetActive(logic);
        }
        /// <summary>
        /// type为stop的类型，分为手动和伪随机的
        /// </summary>
        /// <param name="index"></param>
        private void StopAScroll(int index)
        {
            if (type == HandleType.Manual)
            {
                ManualStop(index);
            }
            else if (type == HandleType.FakeManual)
            {
                FakeManualStop(index);
            }
        }
        private void ManualStop(int index)
        {
            // The scroller returns a symbol index, and adding 48 turns 0..9 into the characters
            // '0'..'9'; for example, 3 becomes '3'.
            resExperission[index] = System.Convert.ToChar(scroller.StopAScroll(index) + 48);
        }
        /// <summary>
        /// -2 means no entry has been chosen this round yet; -1 means none matched, so every reel
        /// stops manually; 0 or more indexes GetMachineData. Restart resets it to -2.
        /// </summary>
        private int FakeManuaSelectedDataIndex = -2;
        private void FakeManualStop(int index)
        {
            List<SlotMachineData> info = MiniGameRewardMgr.GetMachineData();

            if (FakeManuaSelectedDataIndex >= 0)
            {
                // A '?' in the chosen entry leaves this reel to stop freely at its next boundary.
                if (info[FakeManuaSelectedDataIndex].Index_List[index].Equals('?'))
                {
                    ManualStop(index);
                    return;
                }
                // The entry's digit character minus 48 gives the target symbol passed to the
                // scroller.
                int res = info[FakeManuaSelectedDataIndex].Index_List[index] - 48;
                Debug.Log(res);
                resExperission[index] = System.Convert.ToChar(scroller.StopAScroll(index, res) + 48);
                return;
            }
            else if (FakeManuaSelectedDataIndex == -1)
            {
                ManualStop(index);
                return;
            }
            // Picks an entry by cumulative rate. With rates 0.1 and 0.2 and a probe of 0.25, the
            // first interval (0, 0.1) misses and the second (0.1, 0.3) contains it, so index 1 is
            // chosen. Bounds are strict, and a probe past the total gives -1. The recursive call
            // then takes one of the branches above.
            float probe = UnityEngine.Random.Range(0f, 1f);
            float accuall = 0;
            for (int i = 0; i < info.Count; i++)
            {
                accuall += info[i].rate;
                if (accuall - info[i].rate < probe && probe < accuall)
                {
                    FakeManuaSelectedDataIndex = i;
                    FakeManualStop(index);
                    return;
                }
            }
            FakeManuaSelectedDataIndex = -1;
            FakeManualStop(index);
        }
        /// <summary>
        /// 奖品奖励界面触发
        /// </summary>
        /// <param name="rewardCount"></param>
        private void WinEffectHandle(int rewardCount)
        {
            interupt = true;
            SetActive(true, winEffect);
            SetActive(true, winEffect_2);
            // Log base 4 of the reward count; 16, for example, gives 2, which StartEffect squares
            // into a speed factor of 4.
            speedF = Mathf.Log(rewardCount, 4);
            PlayRewardEffect(rewardCount);
        }
        /// <summary>
        /// 窗口动画开始
        /// </summary>
        /// <param name="count"></param>
        void PlayRewardEffect(int count)
        {
            rewardCountTemp = count;
            currentRewardCount = 0;
            StartEffect();
        }
        /// <summary>
        /// 窗口动画接受中断
        /// </summary>
        void StartEffect()
        {
            // The chain ends after rewardCountTemp bursts or once interupt is cleared, and the
            // second win effect is hidden.
            if (currentRewardCount >= rewardCountTemp || !interupt)
            {
                SetActive(false, winEffect_2);
                return;
            }
            currentRewardCount++;
            RewardEfffect.Play();
            ParticleSystem.MainModule mainModule = RewardEfffect.main;
            // The speed follows Curve over progress 1/n up to n/n, scaled by speedF squared; the
            // next call waits one effect duration at that speed.
            mainModule.simulationSpeed = Curve.Evaluate(currentRewardCount * 1f / rewardCountTemp) * Mathf.Pow(speedF, 2);
            Invoke("StartEffect", mainModule.duration / mainModule.simulationSpeed);
        }
        private void HideWin()
        {
            winEffect.SetActive(false);
            SetActive(false, winEffect_2);
        }

        private void Restart()
        {
            // Runs as a reel stop handler or from Exit. It removes itself from every reel first so
            // that later stop events don't run it again, resets the state to idle, then turns the
            // three-character result and the tier RateProbe + 1 into items added to the bag.
            scroller.RemoveScrollStopEvent(Restart);
            interupt = false;
            effectMgr(effectSolution.Intro);
            switchFlag = 0;
            FakeManuaSelectedDataIndex = -2;
            string ClampsResult = new string(resExperission);
            List<ItemObject> list = MiniGameRewardMgr.GetSlotMachineReward(ClampsResult, RateProbe + 1);
            for (int i = 0; i < list.Count; i++)
            {
                Module<Player>.Self.bag.AddItem(list[i], true);
            }
            // Halts all reel and handle motion before the feedback plays.
            scroller.OnEnd();
            //有奖品的那么开始执行特效 else 不执行
            if (list.Count > 0)
            {
                // The total item count sets how many win bursts play. With no rewards, the fail
                // sound plays only if some reel was stopped, so a result of "???" stays silent.
                int val = 0;
                for (int i = 0; i < list.Count; i++)
                { val += list[i].Number; }
                if (MiniGameRewardMgr.IsMatchRewardType(1, ClampsResult))
                    effectMgr(effectSolution.SpeciallWin, val);
                else
                    effectMgr(effectSolution.Win, val);
            }
            else if (!ClampsResult.Equals("???"))
                Module<AudioModule>.Self.PlayEffect2D(FailAudioID, false);
            UpChangeButtonModel();
            // Clears the result for the next round.
            resExperission = new char[3] { '?', '?', '?' };
        }
        #endregion
        #region  维持状态需要的方法
        /// <summary>
        /// 镜头切换
        /// </summary>
        private void EnterFocusCam()
        {
            // Focuses the camera on cansTransform's pose with this machine as the owner;
            // ExitFocusCam releases it with the same owner.
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StartFocusConf(true, cansTransform.position, cansTransform.rotation, this));
        }
        private void ExitFocusCam()
        {
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true, this));
        }
        public void Enter()     //开启  再此调用每个机器不同的镜头
        {
            // No bet is chosen on entry; the UI's reward labels read this value through ProbeType.
            RateProbe = -1;
            EnterFocusCam();
            LoadUI();
            InitialzedButtons();
        }
        public void Exit()  //终止游戏前关闭镜头
        {
            // Clearing the result first makes the forced Restart look up rewards for "???" rather
            // than a partial spin, and it skips the fail sound.
            resExperission = new char[3] { '?', '?', '?' };
            Restart();    //游戏中被强制终止使游戏结束
            ExitFocusCam();
            if (uiobj != null)
                Destroy(uiobj);
        }
        #endregion
        #region  外部可调用的方法
        public void Again(int index)
        {
            // index is 1-based: reel index - 1 gets Restart as its stop handler, so the round ends
            // once that reel settles.
            scroller.SetScrollStopEvent(index - 1, Restart);
        }
        public bool ButtonClick(string identity)
        {
            // Keys are "A", "B", "C" and "Start"; any other name throws KeyNotFoundException.
            return buttonsEvent[identity]();
        }
        public List<Transform> GetButtonTransforms()
        {
            return buttonTransforms;
        }
        public bool IsNormalEnd()
        {
            // True when no round is underway.
            return switchFlag == 0;
        }
        #endregion
    }
}
