/*
 * Unity view for a PowerMachine. SetUnit passes the unit to InitMachine. InitMachine rebinds
 * events, spawns the working effect, and starts a repeating task that toggles the effect and
 * updates the time bar. Interact starts or stops the machine with start and stop sounds. Attack
 * throws the held item through an animation and adds it as fuel. OnFresh keeps the interact prompt
 * in step with the working flag.
 */
using UnityEngine;
using Cyrivan.HomeViewerNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.EffectNs;
using Cyrivan.AudioNs;
using Cyrivan.FarmNs;
using Cyrivan.MessageSystem;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// Unity adds the component if it is missing, so GetComponent in InitAction always finds one.
    /// </summary>
    [RequireComponent(typeof(PlayerTargetMultiAction))]
    public class PowerMachineCtr : UnitViewer
    {
        #region Private Members
        /// <summary>
        /// Parent of the spawned effect; its active state follows the working flag.
        /// </summary>
        [SerializeField] private GameObject workingFx;
        [SerializeField] private Canvas uiCanvas;

        private PowerMachine powerMachine;
        private TaskRunner.TaskObj task;
        private PlayerTargetMultiAction playerTarget;
        private UITimeTipsCtr timeTips;
        /// <summary>
        /// Interval passed to the repeating UpdateState task, limited to 0.1..2 in the inspector.
        /// </summary>
        [SerializeField][Range(0.1f,2.0f)] private float updateRate = 0.5f;
        #endregion

        private void Awake()
        {
            // The canvas that will hold the time bar starts hidden.
            uiCanvas.gameObject.SetActive(false);
        }

        public void InitMachine(PowerMachine machine)
        {
            // Drops the old machine's hook first, so rebinding never leaves a former machine
            // calling OnFresh.
            if (powerMachine != null)
                powerMachine.OnNeedFresh -= OnFresh;
            powerMachine = machine;
            GameUtils.ClearChildren(workingFx);
            // Replaces any earlier effect with a new one from the row's workingFx id at the
            // holder's position.
            GameObject go = Module<EffectMgr>.Self.Create(workingFx.transform.position, machine.Machine.workingFx);
            GameUtils.AddToChild(workingFx, go);

            // Only one repeating task is started, however many times InitMachine runs.
            if (task == null)
            {
                task = Singleton<TaskRunner>.Instance.RunRepeatTask(updateRate, false, UpdateState);
            }
            Debug.Log("====>>>>>>>>>InitMachine");

            InitAction();
            InitHandler();
            InitTimeBar();
        }

        private void UpdateState()
        {
            if (workingFx == null)
                return;
            // SetActive is called only when the state differs from the working flag.
            if (powerMachine != null && powerMachine.Machine.working)
            {
                if (!workingFx.activeSelf)
                    workingFx.SetActive(true);
            }
            else
            {
                if (workingFx.activeSelf)
                    workingFx.SetActive(false);
            }
            UpdateTimeBar();
        }

        public void OnDestroy()
        {
            if (task != null)
            {
                Singleton<TaskRunner>.Instance.CancelTask(task);
            }

            // A null playerTarget means InitMachine never ran, so no handlers need removing.
            if (playerTarget == null)
                return;

            playerTarget.TriggerEvent -= Handler;
            powerMachine.OnNeedFresh -= OnFresh;
            StopAudio();
        }

        private void InitAction()
        {
			// Clears old prompts. Only Fuel rows get the feed prompt here, and the interact prompt
			// follows the working flag.
			playerTarget = base.GetComponent<PlayerTargetMultiAction>();
            playerTarget.ClearAction();
            if(powerMachine.Machine.Power == FarmMachineData.PowerType.Fuel)
                playerTarget.SetAction(ActionType.ActionAttack, 201379);

            if (powerMachine.Machine.working)
                playerTarget.SetAction(ActionType.ActionInteract, 100794);
            else
                playerTarget.SetAction(ActionType.ActionInteract, 100793);          
        }

        private void InitHandler()
        {
            // Removing before adding keeps one Handler subscription even when InitMachine is
            // called again.
            playerTarget.TriggerEvent -= Handler;
            playerTarget.TriggerEvent += Handler;
            powerMachine.OnNeedFresh += OnFresh;
        }

        private void Handler(ActionType type)
        {
            if (type == ActionType.ActionInteract)
            {
                // A Fuel machine with no minutes left shows banner 201377 and returns without
                // toggling.
                if (powerMachine.SurplusTime <= 0 && powerMachine.Machine.Power == FarmMachineData.PowerType.Fuel)
                {
                    string str = TextMgr.GetStr(201377);
                    MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, str, 1.5f, false }, DispatchType.IMME, 2f);
                    return;
                }

                // Sound plays before the start or stop call, whatever that call then decides.
                if (powerMachine.Machine.working)
                {
                    StopAudio();
                    powerMachine.StopMachine();
                }
                else
                {
                    StartAudio();
                    powerMachine.StartMachine();
                }

                OnFresh();
            }
            else if (type == ActionType.ActionAttack)
            {
                ItemObject item = Module<Player>.Self.bag.itemBar.GetCurUseItem();
                if (item != null)
                {
                    // Items with no energy show banner 100838, and a full tank shows 100837; in
                    // both cases nothing is taken from the bag.
                    if (item.ItemBase.Energy <= 0)
                    {
                        string str = TextMgr.GetStr(100838);
                        MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, str, 1.5f, false }, DispatchType.IMME, 2f);
                        return;
                    }

                    if (powerMachine.Machine.surplusTime >= powerMachine.Machine.TimeMax)
                    {
                        string str = TextMgr.GetStr(100837);
                        MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, str, 1.5f, false }, DispatchType.IMME, 2f);
                        return;
                    }

                    // Two-handed items use Throw_2; fuel is added only when the player actor
                    // accepts the animation.
                    string actionStr = "Throw_1";
                    if (item.ItemBase.HoldInBothHands)
                        actionStr = "Throw_2";

                    if (Module<Player>.Self.actor.TryDoAction(ACT.ACType.Animation, ACT.ACTAnimationPara.Construct(actionStr, null, null, false)))
                        powerMachine.AddFuel(item.ItemDataId, item.ItemBase.Energy);
                }
            }
        }

        private void OnFresh()
        {
            // Only the interact prompt is refreshed here; the feed prompt stays as InitAction set
            // it.
            if(powerMachine.Machine.working)
                playerTarget.SetAction(ActionType.ActionInteract, 100794);
            else
                playerTarget.SetAction(ActionType.ActionInteract, 100793);
        }

        private void StartAudio()
        {
            // Both start and stop play the same one-shot sound. Then the row's audio clip either
            // loops at this position or is stopped there.
            Module<AudioModule>.Self.PlayEffect3DOneShot(70008, transform.position);
            Module<AudioModule>.Self.PlayEffect3D(powerMachine.Machine.audio, transform.position, true, 0);
        }

        private void StopAudio()
        {
            Module<AudioModule>.Self.PlayEffect3DOneShot(70008, transform.position);
            Module<AudioModule>.Self.StopEffect3D(powerMachine.Machine.audio, transform.position, 0);
        }

        private void InitTimeBar()
        {
            // Built only once, as a Common/TimeBar child of the canvas, with power-on and
            // power-off icons.
            if (timeTips != null)
                return;

            GameObject bar = GameUtils.AddChild(uiCanvas.gameObject, "Common/TimeBar");
            timeTips = bar.GetComponent<UITimeTipsCtr>();

            if (timeTips != null)
                timeTips.InitIcon("Sprites/Machine/PowerOn", "Sprites/Machine/PowerOff");
        }

        private void UpdateTimeBar()
        {
            if (timeTips == null)
                return;

            // Stopped machines show their minutes with zero loads: 45.7 minutes of fuel shows as
            // 45.
            if (!powerMachine.Machine.working)
                timeTips.UpdateInfo((int)powerMachine.SurplusTime, 0, 0, false);
            else if (powerMachine.Machine.Power == FarmMachineData.PowerType.Fuel
                || (powerMachine.Machine.Power == FarmMachineData.PowerType.HybridPower && powerMachine.Machine.surplusTime > 0))
                timeTips.UpdateInfo((int)powerMachine.SurplusTime, powerMachine.CurNetLoads, powerMachine.CurNetTotalLoads, powerMachine.Machine.working);
            else
                timeTips.UpdateInfo(-1, powerMachine.CurNetLoads, powerMachine.CurNetTotalLoads, powerMachine.Machine.working);
        }

        #region Override
        public override void SetUnit(Unit unit)
        {
            // Casts with as, so a unit of another type reaches InitMachine as null.
            InitMachine(unit as PowerMachine);
        }
        #endregion
    }
}
