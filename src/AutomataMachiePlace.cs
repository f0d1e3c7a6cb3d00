/*
 * Unity view of an automation machine placed in the home scene. SetUnit or SetSynthsis leads to
 * SetMachineInfo, which fetches the machine's data from AutomataMgr and subscribes to that
 * machine's finish and take messages. It then wires up interaction, shows a model for each
 * finished unit and builds the floating time bar. Each frame, Update turns the bar toward the
 * camera and switches work and finish effects, looping audio and the animator on or off from the
 * machine state. Interacting collects finished items into the bag, or opens the machine when
 * nothing is ready. Update and the item display read machine, which SetMachineInfo sets.
 */
using Cyrivan;
using System;
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.MessageSystem;
using Cyrivan.InputSolutionNs;
using Cyrivan.HomeNs;
using Cyrivan.ModuleNs;

[RequireComponent(typeof(PlayerTargetMultiAction))]
public class AutomataMachiePlace :Cyrivan.HomeViewerNs.UnitViewer, Cyrivan.HotAreaNs.IAgent {
    /// <summary>
    /// 机器序列
    /// </summary>
    [SerializeField]
    private int machineId = 20001;

    [SerializeField]
    private int plugType = 1;
    [SerializeField]
    private int level ;

    private PlayerTarget playerTarget;

    [SerializeField]
    private Transform ui;

    [SerializeField]
    private Vector3 canvasScale;

    [SerializeField]
    [Range(0f, 12f)]
    private float distanceTips = 5f;

    [SerializeField]
    private AutomataMachineTimeSlider infoUI;

    [SerializeField]
    private GameObject itemShowParent;

    [SerializeField]
    private GameObject effectWorkParent;
    [SerializeField]
    private GameObject effectFinishParent;

    [SerializeField]
    private Animator animator;
    private float deltas = 0;
    private AutomataMachineData machine;
    /// <summary>
    /// Models spawned for finished units, keyed by the hash of the item id text joined with the
    /// slot index. ClearItenShow destroys everything held here.
    /// </summary>
    System.Collections.Generic.Dictionary<int, GameObject> showItemsDic = new System.Collections.Generic.Dictionary<int, GameObject>();
    /// <summary>
    /// Effect attached to every displayed item model.
    /// </summary>
    private const int EffectId = 3014;

    /// <summary>
    /// Delayed task that starts the looping work sound once the start clip has played; OnDestroy
    /// cancels it.
    /// </summary>
    Cyrivan.TaskRunner.TaskObj loopAudio;

    private PlayerTargetMultiAction playerTargetAction;
    /// <summary>
    /// Both effect parents start hidden, so Update's activeSelf checks begin in the off state and
    /// turn them on at the first matching transition.
    /// </summary>
    void Start() {
        playerTarget = GetComponent<PlayerTarget>();
        if (playerTarget != null)
        {
            playerTarget.eventor += new Action<PlayerTarget.TriggerEventArg>(Hanlder);
        }
        if (effectWorkParent != null) {
            effectWorkParent.SetActive(false);
        }
        if (effectFinishParent != null) {
            effectFinishParent.SetActive(false);
        }
    }
    /// <summary>
    /// When an item hand-over is still waiting on its delay, the task is cancelled and the items go
    /// straight into the bag, so a fetch made just before destruction still delivers its items.
    /// </summary>
    void OnDestroy() {
        Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("TakeItemInMachine" + machineId, ClearItenShow);
        Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("FinishItemInMachine" + machineId, FreshItemShow);
        if (machine != null && Module<Cyrivan.AudioNs.AudioModule>.Self != null) {
            StopAudio();
        }
        if (loopAudio != null) {
            Singleton<TaskRunner>.Self.CancelTask(loopAudio);
        }
        if (addItemTask != null) {
            Singleton<TaskRunner>.Self.CancelTask(addItemTask);
            if (pendingItems != null && Module<Player>.Self != null) {
                Module<Player>.Self.bag.AddItemList(pendingItems);
            }
            pendingItems = null;
        }
    }

    /// <summary>
    /// plugType 0 selects machine 10001 with plug 0. Its level -1 makes SetMachineInfo fall back to
    /// the serialized level.
    /// </summary>
    public void SetSynthsis() {
        if (plugType == 0) {
            SetMachineInfo(10001, 0, -1);
        }
        else {
            SetMachineInfo(machineId, plugType, level);
        }
    }

    /// <summary>
    /// A level of -1 means use the serialized level. Any existing time bar is destroyed first
    /// because InitUI creates a new one.
    /// </summary>
    public void SetMachineInfo(int machineId, int plugType, int level = -1) {
        if (level == -1) {
            level = this.level;
        }
        this.machineId = machineId;
        this.plugType = plugType;
        machine = Module<AutomataMgr>.Self.GetMachine(machineId, plugType, level);
        if (machine == null) {
            Debug.LogError("SetMachineInfo");
        }
        Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("FinishItemInMachine" + machineId, FreshItemShow);
        Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("TakeItemInMachine" + machineId, ClearItenShow);
        if (infoUI != null) {
            Destroy(infoUI.gameObject);
        }
        // Init must come before FreshItemShow, because FreshItemShow sets the interaction action
        // on the playerTargetAction that Init fetches.
        Init();
        FreshItemShow(machineId);
        InitUI();
    }

    private void InitUI() {
        // Instantiates the time bar prefab under ui at twice its scale. The item display is
        // refreshed whenever the bar reports a state change.
        GameObject uiBar = Resources.Load<GameObject>("Common/AutomaTimeBar");

        if (ui != null)
        {
            uiBar = GameUtils.AddChild(ui.gameObject, uiBar );
            uiBar.transform.localScale = Vector3.one * 2;
            infoUI = uiBar.GetComponent<AutomataMachineTimeSlider>();
            infoUI.OnStateChange += () => {
                FreshItemShow(machineId);
            };
            infoUI.SetMachineID(machine.machineId);
        }
        else {
            Debug.LogError("Need a root transform for UI");
        }

    }
    /// <summary>
    /// A PlayerTarget trigger opens the machine's interface through AutomataMgr.
    /// </summary>
    private void Hanlder(PlayerTarget.TriggerEventArg arg)
    {
        Module<AutomataMgr>.Self.UseMachine(machineId, plugType);
    }

    float Cyrivan.HotAreaNs.IAgent.GetInterval()
    {
        return 0.5f;
    }
    Vector3 Cyrivan.HotAreaNs.IAgent.GetPos()
    {
        return transform.position;
    }
    /// <summary>
    /// Hysteresis with the default distanceTips of 5: the bar hides beyond 6, shows under 5, and
    /// keeps its state between 5 and 6, so it does not flicker at the edge.
    /// </summary>
    void Cyrivan.HotAreaNs.IAgent.Distance(float distance)
    {
        if (distance > distanceTips * 1.2f)
        {
            if(ui.gameObject.activeSelf)
            {
                ui.gameObject.SetActive(false);
            }
        }
        else if (distance < distanceTips * 1.0f)
        {
            if(!ui.gameObject.activeSelf)
            {
                ui.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Registering with the hot-area module is what drives the Distance callbacks. OnDisable checks
    /// that the module still exists before removing this.
    /// </summary>
    void OnEnable()
    {
        Cyrivan.ModuleNs.Module<Cyrivan.HotAreaNs.HotAreaModule>.Self.Add(this);
    }
    void OnDisable()
    {
        if (Cyrivan.ModuleNs.Module<Cyrivan.HotAreaNs.HotAreaModule>.Self != null)
        {
            Cyrivan.ModuleNs.Module<Cyrivan.HotAreaNs.HotAreaModule>.Self.Remove(this);
        }
    }

    void Update() {
        // Billboards the bar: a camera at angles (10, 30, 0) gives the bar (170, 210, 180).
        if (ui.gameObject.activeSelf && Camera.main != null) {
            Vector3 vector3 = Camera.main.transform.eulerAngles;
            ui.eulerAngles = new Vector3(-vector3.x + 180f, vector3.y + 180f, -vector3.z + 180f);
        }
        // The finish effect is created only when its parent is empty and finishFX is non-zero. It
        // is destroyed on leaving the finished state, so the next finish creates a fresh one.
        if (effectFinishParent != null) {
            if (Module<AutomataMgr>.Self.IsFinsh(machine )) {
                if (!effectFinishParent.activeSelf) {
                    if (effectFinishParent.transform.childCount == 0 && machine.machineData.finishFX != 0) {
                        GameObject effect = Module<Cyrivan.EffectNs.EffectMgr>.Self.Create(effectFinishParent.transform.position, machine.machineData.finishFX);
                        GameUtils.AddToChild(effectFinishParent, effect);
                    }
                    effectFinishParent.SetActive(true);
                }
            }
            else {
                if (effectFinishParent.activeSelf) {
                    GameUtils.ClearChildren(effectFinishParent);
                    effectFinishParent.SetActive(false);
                }
            }
        }
        if (effectWorkParent != null)
        {
            if (machine.IsWorking )
            {
                // If EffectMgr returns null, an empty GameObject is parented instead, so
                // childCount becomes non-zero and creation is not retried every frame.
                if (effectWorkParent.transform.childCount == 0 && machine.machineData.workingFX != 0)
                {
                    GameObject effect = Module<Cyrivan.EffectNs.EffectMgr>.Self.Create(effectWorkParent.transform.position, machine.machineData.workingFX);
                    if (effect == null)
                    {
                        effect = new GameObject();
                    }
                    GameUtils.AddToChild(effectWorkParent, effect);
                }
                // The activeSelf guards make audio and the animator flag switch once per
                // transition: on while any item is below full progress, off once every item is
                // finished.
                if (!machine.CheckWorkFinished() && !effectWorkParent.activeSelf)
                {
                    effectWorkParent.SetActive(true);
                    StartAudio();
                    if (animator != null)
                    {
                        animator.SetBool("Work", true);
                    }
                }
                else if (machine.CheckWorkFinished() && effectWorkParent.activeSelf)
                {
                    StopAudio();
                    effectWorkParent.SetActive(false);
                    if (animator != null)
                    {
                        animator.SetBool("Work", false);
                    }
                }
            }
            else
            {
                // Removing the effect children lets the next working phase create the effect
                // again.
                if(effectWorkParent.activeSelf)
                {
                    GameUtils.ClearChildren(effectWorkParent);
                    effectWorkParent.SetActive(false);
                    StopAudio();
                    if (animator != null)
                    {
                        animator.SetBool("Work", false);
                    }
                }
                
            }
        }
    }
    /// <summary>
    /// Plays the one-shot start clip, then starts the loop after the clip's length. Without a clip
    /// the loop starts at once. The this != null test stops a destroyed viewer from starting the
    /// loop.
    /// </summary>
    private void StartAudio()
    {
        AudioClip clip = Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect3DOneShot(machine.startWorkAudio, transform.position);
        if (clip == null)
        {
            LoopAudio();
        }
        else
        {
            loopAudio = Singleton<TaskRunner>.Self.RunDelayTask(clip.length, false, () => {
                if (this != null)
                {
                    LoopAudio();
                }
            });
        }
    }
    private void LoopAudio()
    {
        Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect3D(machine.workingAudio, transform.position, true);
    }
    /// <summary>
    /// Stops the loop at this position, then plays the end-of-work clip once.
    /// </summary>
    private void StopAudio()
    {
        Module<Cyrivan.AudioNs.AudioModule>.Self.StopEffect3D(machine.workingAudio, transform.position);
        Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect3DOneShot(machine.endWorkAudio, transform.position);
    }
    /// <summary>
    /// Message handler; objs[0] is the machine id that AutomataItem.AddTime dispatches.
    /// </summary>
    private void FreshItemShow(object[] objs) {
        int id = (int)objs[0];
        FreshItemShow(id);
    }
    /// <summary>
    /// Ignores ids of other machines, clears the shown models and spawns one per completed unit.
    /// The interact action text is 100184 when any unit is finished and 100081 otherwise.
    /// </summary>
    private void FreshItemShow(int id) {
        if (id != machine.machineId) {
            return;
        }
        ClearItenShow(new object[] { id });
        if (itemShowParent == null) {
            return;
        }
        if (machine == null) {
            return;
        }
        bool has = false;
        foreach (AutomataItem temp in machine.items) {
            int count = temp.GetResult();
            has = has || count > 0;
            for (int i = 0; i < count; i++) {
                AddModel(temp.itemId);
            }
        }
        if (has)
        {
            playerTargetAction.SetAction(ActionType.ActionInteract, 100184);
        }
        else
        {
            playerTargetAction.SetAction(ActionType.ActionInteract, 100081);
        }
    }
    private void ClearItenShow(object[] objs) {
        int id = (int)objs[0];
        if (machine == null || machine.machineId != id) {
            return;
        }
        foreach (KeyValuePair<int, GameObject> temp in showItemsDic) {
            DestroyImmediate(temp.Value);
        }
        showItemsDic.Clear();
    }

    /// <summary>
    /// Puts the model in the first slot child of itemShowParent that is empty and has no key yet;
    /// e.g. id 305 in slot 2 hashes "3052". When every slot is full nothing is spawned, so the
    /// number shown is capped by the slot count.
    /// </summary>
    private void AddModel(int id) {
        int count = itemShowParent.transform.childCount;
        for (int i = 0; i < count; i++) {
            Transform parent = itemShowParent.transform.GetChild(i);
            int key = (id.ToString() + i).GetHashCode();
            if (parent.transform.childCount == 0 && !showItemsDic.ContainsKey(key)) {
                GameObject item = Module<Cyrivan.ItemDropNs.ItemDropManager>.Self.CreateItemModel(id);
                showItemsDic.Add(key, item);
                GameUtils.AddToChild(parent, item.transform);
                GameObject effect = Module<Cyrivan.EffectNs.EffectMgr>.Self.Create(item.transform.position, EffectId );
                GameUtils.AddToChild(item, effect);
                return;
            }
        }
    }

    /// <summary>
    /// Removing Handler before adding it keeps repeated SetMachineInfo calls from stacking
    /// duplicate handlers.
    /// </summary>
    private void Init() {
        playerTargetAction = GetComponent<PlayerTargetMultiAction>();
        playerTargetAction.ClearAction();
        playerTargetAction.TriggerEvent -= Handler;
        playerTargetAction.TriggerEvent += Handler;
    }
    private TaskRunner.TaskObj addItemTask;
    private List<IdCount> pendingItems;
    /// <summary>
    /// FetchItems has already reduced the item counts when the bag add is scheduled, so the display
    /// refresh at the end shows what remains at once. The pendingItems comparison clears the field
    /// only if no later interaction has replaced it.
    /// </summary>
    private void Handler(ActionType type) {
        if (type == ActionType.ActionInteract) {
            List<IdCount> items = Module<AutomataMgr>.Self.FetchItems(machine.machineId);
            if (items == null || items.Count == 0)
            {
                Module<AutomataMgr>.Self.UseMachine(machine.machineId, plugType);
            }
            else
            {
                if (Module<Player>.Self.actor.TryDoAction(Cyrivan.ACT.ACType.Animation, Cyrivan.ACT.ACTAnimationPara.Construct("Sow", null, null, false)))
                {
                    
                }
                // Items reach the bag 0.57 seconds later, timed with the sow animation; if the
                // object goes first, OnDestroy cancels the task and adds them at once.
                pendingItems = items;
                addItemTask = Singleton<TaskRunner>.Instance.RunTask(() =>
                {
                    if (pendingItems == items)
                    {
                        pendingItems = null;
                    }
                    Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect2D(17);
                    Module<Player>.Self.bag.AddItemList(items);
                }, 0.57f);

            }
            FreshItemShow(machineId);
        }
    }

    /// <summary>
    /// Only AutomataMachine units configure this viewer; any other unit is ignored.
    /// </summary>
    public override void SetUnit(Unit unit)
    {
        AutomataMachine _machine = unit as AutomataMachine;
        if(_machine != null)
        {
            machineId = _machine.MachineId;
            plugType = _machine.PlugType;
            SetSynthsis();
        }
    }
}
