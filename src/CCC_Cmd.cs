/*
 * Implements a set of debug console commands as a Unity component: Start registers the component
 * with the Commonder Cmd registry, and each method tagged with a Comond attribute becomes one
 * command that forwards to a game module, singleton or message. Most cutscene commands go through
 * CgStart, which sends ToggleCutscene true, subscribes CgEnd to OnCutSceneSkip and plays the named
 * clip; CgEnd stops playback, removes that subscription and sends ToggleCutscene false. The other
 * commands change the player's bag, time, actors, favor, UI visibility, mini games, mail and scene
 * data by calling Module<T>.Self or Instance members directly. The only state this component holds
 * is the boolTure token that PauseTime and ResumeTime share.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ItemSystem;
using CutScene;
using Cyrivan.FavorSystemNs;
using Commonder;
using Cyrivan.TreeNs;
using Cyrivan.DungeonModuleNs;
using RensaTia;
using Cyrivan.ArchiveNs;
using Cyrivan.CreationFactory;
using Cyrivan.ActorNs;
using Ccc;
using MiniGame.DrawLine;

/// <summary>
/// Implements ICmd so that Cmd.Self.Rigiste can take this instance; the command methods themselves
/// are private or public and are found through their Comond attributes.
/// </summary>
public class CCC_Cmd : MonoBehaviour, ICmd {

    /// <summary>
    /// Acts as the key for the time stop: PauseTime adds this exact object and ResumeTime removes
    /// it, so both calls must see the same instance, and it is created once per component.
    /// </summary>
    private Cyrivan.BoolTrue boolTure = new Cyrivan.BoolTrue();

	// Use this for initialization
	void Start () {
        // Registration happens in Start, so commands become available from this component's first
        // frame and not while it is still in Awake.
        Commonder.Cmd.Self.Rigiste(this);
	}

    void OnDestroy()
    {
        // Calls ClearAll on the same registry that Start registered with, so the commands
        // registered here go away when this object is destroyed.
        Cmd.Self.ClearAll();
    }


    [Comond("Voxel", "OpenVoxelDungeon", "开启挖掘副本", false)]
    private void OpenVoxelDungeonWeek()
    {
        // GameObject.Find only returns active objects, so once this object is deactivated a second
        // call finds nothing and does nothing.
        GameObject trigger = GameObject.Find("IndoorEntrance/Dungeon/VoxelDungeonWeek");
        if (trigger != null)
        {
            // Calling the command hides the trigger object rather than activating it.
            trigger.SetActive(false);
        }
    }
    [Comond("CutScene", "TestRandom_CG001", "TestRandom_CG001", false)]
    private void Cutscene_TestRandom_CG001()
    {
        // Plays the same clip as ShowTestRandom_CG001 below, under a different command name.
        this.CgStart("TestRandom_CG001");
    }
    [Comond("Season", "SeasonDebug", "季节调试开关", false)]
    void SeasonChange()
    {
        // Toggles the time debugger: if the component is present it is removed, otherwise one is
        // added, so two calls in a row return the component to its starting state.
        TimeManagerDebuger t = this.gameObject.GetComponent<TimeManagerDebuger>();
        if (t != null)
        {
            // Destroy is deferred until the end of the frame, so the component still exists during
            // the rest of this frame.
            GameObject.Destroy(t);
            t = null;
        }
        else
        {
            this.gameObject.AddComponent<TimeManagerDebuger>();
        }
    }
    /// <summary>
    /// Handler for OnCutSceneSkip, with the signature the message system expects; it ignores its
    /// arguments.
    /// </summary>
    void CgEnd(object[] objs)
    {
        Cyrivan.Singleton<CutSceneMngr>.Instance.Stop();
        // Unsubscribes itself, so one skip message ends one cutscene and a later skip message does
        // not stop a cutscene started some other way.
        Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("OnCutSceneSkip", CgEnd);
        // Sends ToggleCutscene false after playback has stopped, which mirrors the true sent at
        // the start of CgStart.
        Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("ToggleCutscene", new object[] { false }, Cyrivan.MessageSystem.DispatchType.IMME, 2);
    }
    /// <summary>
    /// Shared path for cutscene commands: the order is announce, listen for a skip, then play. This
    /// way listeners know a cutscene is active before the first frame plays, and a skip during
    /// playback reaches CgEnd.
    /// </summary>
    void CgStart(string cg)
    {
        Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("ToggleCutscene", new object[] { true }, Cyrivan.MessageSystem.DispatchType.IMME, 2);
        Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("OnCutSceneSkip", CgEnd);
        // The clip name is passed through unchanged, so it must match a name that CutSceneMngr can
        // play.
        Cyrivan.Singleton<CutSceneMngr>.Self.Play(cg);
    }
    #region  cutscene
    [Comond("CutScene", "ShowCG", "开场开船", false)]
    void ShowCG()
    {
        CgStart("CG");
    }

    [Comond("CutScene", "ShowBuilding_relic_27_in_CG001", "修水管", false)]
    void ShowBuilding_relic_27_in_CG001()
    {
        CgStart("Building_relic_27_in_CG001");
    }    
    
    [Comond("CutScene", "ShowCG002", "查看房子", false)]
    void ShowCG002()
    {
        CgStart("CG_002");
    }  
    
    
    [Comond("CutScene", "ShowCG005", "接取订单", false)]
    void ShowCG005()
    {
        CgStart("CG_005");
    }
    
    
    [Comond("CutScene", "ShowCG006", "发电机激活", false)]
    void ShowCG006()
    {
        CgStart("CG_006");
    }
    
    
    [Comond("CutScene", "ShowCG007", "老鼠王子", false)]
    void ShowCG007()
    {
        CgStart("CG_007");
    }
    
    
    [Comond("CutScene", "ShowCG008", "鬼洞出来", false)]
    void ShowCG008()
    {
        CgStart("CG_008");
    }
    
    
    [Comond("CutScene", "ShowCGXC001", "宣传1", false)]
    void ShowCGXC001()
    {
        CgStart("CG_XC001");
    }
    
    
    [Comond("CutScene", "ShowCGXC002", "宣传2", false)]
    void ShowCGXC002()
    {
        CgStart("CG_XC002");
    }    
    
    
    [Comond("CutScene", "ShowCGXC003", "宣传3", false)]
    void ShowCGXC003()
    {
        CgStart("CG_XC003");
    }
    



    [Comond("CutScene", "ShowDD_Cmk_Down_CG001", "滴滴下车1", false)]
    void ShowDD_Cmk_Down_CG001()
    {
        CgStart("DD_Cmk_Down_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Cmk_Up_CG001", "滴滴上车1", false)]
    void ShowDD_Cmk_Up_CG001()
    {
        CgStart("DD_Cmk_Up_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Fmcmk_Down_CG001", "滴滴下车2", false)]
    void ShowDD_Fmcmk_Down_CG001()
    {
        CgStart("DD_Fmcmk_Down_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Fmcmk_Up_CG001", "滴滴上车2", false)]
    void ShowDD_Fmcmk_Up_CG001()
    {
        CgStart("DD_Fmcmk_Up_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Fxmk_Down_CG001", "滴滴下车3", false)]
    void ShowDD_Fxmk_Down_CG001()
    {
        CgStart("DD_Fxmk_Down_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Fxmk_Up_CG001", "滴滴上车3", false)]
    void ShowDD_Fxmk_Up_CG001()
    {
        CgStart("DD_Fxmk_Up_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Gk_Down_CG001", "滴滴下车4", false)]
    void ShowDD_Gk_Down_CG001()
    {
        CgStart("DD_Gk_Down_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Gk_Up_CG001", "滴滴上车4", false)]
    void ShowDD_Gk_Up_CG001()
    {
        CgStart("DD_Gk_Up_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Qpb_Down_CG001", "滴滴下车5", false)]
    void ShowDD_Qpb_Down_CG001()
    {
        CgStart("DD_Qpb_Down_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_Qpb_Up_CG001", "滴滴上车5", false)]
    void ShowDD_Qpb_Up_CG001()
    {
        CgStart("DD_Qpb_Up_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_SJJ_Down_CG001", "滴滴下车6", false)]
    void ShowDD_SJJ_Down_CG001()
    {
        CgStart("DD_SJJ_Down_CG001");
    }
    
    
    [Comond("CutScene", "ShowDD_SJJ_Up_CG001", "滴滴上车6", false)]
    void ShowDD_SJJ_Up_CG001()
    {
        CgStart("DD_SJJ_Up_CG001");
    }    
    
    
    [Comond("CutScene", "ShowDD_Tdg_Down_CG001", "滴滴下车7", false)]
    void ShowDD_Tdg_Down_CG001()
    {
        // ToggleCutscene true is sent here and then again inside CgStart, so listeners receive it
        // twice for this command.
        Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("ToggleCutscene", new object[] { true }, Cyrivan.MessageSystem.DispatchType.IMME, 2);
        CgStart("DD_Tdg_Down_CG001");
    }


    [Comond("CutScene", "ShowDD_Tdg_Up_CG001", "滴滴上车7", false)]
    void ShowDD_Tdg_Up_CG001()
    {
        CgStart("DD_Tdg_Up_CG001");
    }
    
    [Comond("CutScene", "ShowEmily_CG_001", "抓小鸡", false)]
    void ShowEmily_CG_001()
    {
        CgStart("Emily_CG_001");
    }
    
    
    [Comond("CutScene", "ShowFountain_CG001", "喷泉", false)]
    void ShowFountain_CG001()
    {
        CgStart("Fountain_CG001");
    }
    
    
    [Comond("CutScene", "ShowMarry_CG001", "结婚", false)]
    void ShowMarry_CG001()
    {
        CgStart("Marry_CG001");
    }
    
    
    [Comond("CutScene", "ShowMissing_CG001", "缺失的分镜——无意义", false)]
    void ShowMissing_CG001()
    {
        CgStart("Missing_CG001");
    }
    
    
    [Comond("CutScene", "ShowMouseking_Debut_CG001", "老鼠王登场", false)]
    void ShowMouseking_Debut_CG001()
    {
        CgStart("Mouseking_Debut_CG001");
    }
    
    
    [Comond("CutScene", "ShowMouseking_Defeat_CG001", "老鼠王死亡", false)]
    void ShowMouseking_Defeat_CG001()
    {
        CgStart("Mouseking_Defeat_CG001");
    }    
    
    
    [Comond("CutScene", "ShowPanbat_CG001", "蝙蝠熊猫-按收音机", false)]
    void ShowPanbat_CG001()
    {
        CgStart("Panbat_CG001");
    }    
    
    
    [Comond("CutScene", "ShowPanbat_CG002", "编辑熊猫-另外个机器", false)]
    void ShowPanbat_CG002()
    {
        CgStart("Panbat_CG002");
    }

    
    
    [Comond("CutScene", "ShowSpaceShip_CG001", "飞船撞废墟", false)]
    void ShowSpaceShip_CG001()
    {
        CgStart("SpaceShip_CG001");
    }


    [Comond("CutScene", "ShowTestRandom_CG001", "污水厂老鼠围殴", false)]
    void ShowTestRandom_CG001()
    {
        CgStart("TestRandom_CG001");
    }
    
    
    [Comond("CutScene", "ShowWater_CG001", "水车建好", false)]
    void ShowWater_CG001()
    {
        CgStart("Water_CG001");
    }
    




    #endregion
    [Comond("跳至指定天数", "SetDate", "跳转到目标游戏天数", false)]
    public void JumpDate(int year, int month, int day)
    {
        // The three integers go straight into GameDateTime; whether a value such as month 13 is
        // accepted depends on that type.
        Fenbemex.GameDateTime dateTime = new Fenbemex.GameDateTime(year, month, day);
        UnityEngine.Debug.Log("设置跳转时间: " + dateTime);
        // Passes false and the Test jumping type to TimeManager; the log line above records the
        // target date before the jump.
        Module<TimeManager>.Self.SetDateTime(dateTime, false, TimeManager.JumpingType.Test);
    }

    [Comond("测试崩溃报告", "CrashReport", "发送崩溃报告", false)]
    public void CrashReport()
    {
        // Sends a fixed payload and logs the boolean result, which is all this command reports.
        bool succeed = Cyrivan.BugReporterNs.CrashReporter.SendOnce("ddddddddddddddddddddddddd");
        Debug.Log("send succeed:" + succeed);
    }
    [Comond("ToggleLod", "ToggleLod", "开关Lod", false)]
    public void ToggleLod()
    {
    }


    #region 角色
    [Comond("角色", "KillActor", "杀死角色, instanceId-角色实例id，0表示玩家角色", false)]
    void KillActor(int instanceId)
    {
        Actor actor = null;
        // An instanceId of 0 selects the player's own actor; any other value is looked up in
        // ActorMgr.
        if (instanceId == 0)
        {
            actor = Module<Player>.Self.actor;
        }
        else
        {
            actor = ActorMgr.Instance.Get(instanceId);
        }
        // If the lookup returns nothing, the method logs the id and returns without changing
        // anything, instead of calling Kill on null.
        if (actor == null)
        {
            Debug.Log("cant find actor:" + instanceId);
            return;
        }
        actor.Kill();
    }
    [Comond("角色", "ReviveActor", "复活角色, instanceId-角色实例id，0表示玩家角色", false)]
    void ReviveActor(int instanceId)
    {
        // Uses the same lookup as KillActor: 0 means the player, other ids go through ActorMgr,
        // and a missing actor is logged and skipped.
        Actor actor = null;
        if (instanceId == 0)
        {
            actor = Module<Player>.Self.actor;
        }
        else
        {
            actor = ActorMgr.Instance.Get(instanceId);
        }
        if (actor == null)
        {
            Debug.Log("cant find actor:" + instanceId);
            return;
        }
        // Revives the actor with the argument 1.
        actor.Revive(1);
    }
    [Comond("控制", "MoveActorToScene", "移动角色到指定场景", false)]
    public void MoveActorToScene(int actorInstanceId, string sceneName)
    {
        // Looks up the actor through Module<ActorMgr>.Self rather than ActorMgr.Instance, and
        // moves it to the named scene at its current gamePos.
        Actor actor = Module<ActorMgr>.Self.Get(actorInstanceId);
        Module<ActorMgr>.Self.MoveToScenario(actor, sceneName, actor.gamePos);
    }
    #endregion


    #region 物品

    [Comond("物品", "ClearPackage", "清理背包", false)]
    void ClearPackage()
    {
        Module<Player>.Self.bag.Clear();
    }   
    
    [Comond("物品", "ExtraPackage", "额外背包页", false)]
    void ExtraPackage()
    {
        // Re-initialises the bag with the fixed sizes 30 and 150; AddAllItem relies on this to
        // make room before it adds every item.
        Module<Player>.Self.bag.InitItemBag(30, 150);
    }
    
    [Comond("物品", "AddPackageItem", "添加物品到玩家背包", false)]
    void AddPackageItem(int itemId, int count)
    {
        Module<Player>.Self.bag.AddItem(itemId, count);
    }
    [Comond("物品", "AddAllItem", "添加所有物品到玩家背包", false)]
    void AddAllItem()
    {
        // The bag is set up first, so the loop below adds into the layout that ExtraPackage
        // creates.
        ExtraPackage();
        for (int i = 0; i < Module<ItemDataMgr>.Self.itemBaseList.Count; i++)
        {
            // Skips any item whose decimal ID starts with "500". For example, ID 5000110 gives
            // "500" and is skipped, while 1004001 gives "100" and is added; the IDs that
            // AddCompoundBook adds all start with 500, so they are never added here.
            if (Module<ItemDataMgr>.Self.itemBaseList[i].ID.ToString().Substring(0, 3) != "500")
            {
                // Adds each remaining item at its StackLimitedNumber, which is one full stack per
                // item type.
                Module<Player>.Self.bag.AddItem(Module<ItemDataMgr>.Self.itemBaseList[i].ID, Module<ItemDataMgr>.Self.itemBaseList[i].StackLimitedNumber);
            }
            else
            {
                continue;
            }
        }
    }
    [Comond("物品", "AddMoney", "添加金钱到玩家背包", false)]
    void AddMoney(int count)
    {
        // Adds the amount using the PackageStroyName.None tag and true as the second argument.
        Module<Player>.Self.bag.ChangeMoney(count, true, PackageStroyName.None);
    }

    [Comond("物品", "DropItemListById", "掉落掉落组", false)]
    void DropItemListById(int id)
    {
        // Drops the item group 5 units above the player's GamePos, with -1 as the last argument.
        Module<Cyrivan.ItemDropNs.ItemDropManager>.Self.DropItemListById(id, Module<Player>.Self.GamePos + Vector3.up * 5f, -1);
    }

    [Comond("物品", "DropMoney", "掉落金币 ", false)]
    void DropMoney(int count)
    {
        // Drops the coins 2 units above the player, a lower height than DropItemListById uses.
        Module<Cyrivan.ItemDropNs.ItemDropManager>.Self.DropMoney(count, Module<Player>.Self.GamePos + Vector3.up * 2, true);
    }

    [Comond("物品", "UnlockBagSlot", "解锁背包格 ", false)]
    void UnlockBagSlot(int count)
    {
        // Unlocks slots by row, so count is passed on to UnlockSlotByRow as given.
        Module<Player>.Self.bag.UnlockSlotByRow(count);
    }

    [Comond("物品", "AddToolItem", "添加初始工具", false)]
    public void AddToolItem()
    {
        // Uses the single-argument AddItem overload for four fixed tool IDs.
        Module<Player>.Self.bag.AddItem(1004001);
        Module<Player>.Self.bag.AddItem(1007001);
        Module<Player>.Self.bag.AddItem(1005001);
        Module<Player>.Self.bag.AddItem(1001001);
    }


    [Comond("农场", "AddFarmItemPack", "耕种道具包", false)]
    void AddFramItemPack()
    {
        // Reuses AddPackageItem: three items with a count of 1 each, then two items with a count
        // of 20 each.
        AddPackageItem(1000001, 1);
        AddPackageItem(1000005, 1);
        AddPackageItem(1000007, 1);
        AddPackageItem(6000001, 20);
        AddPackageItem(6000002, 20);
    }

    [Comond("农场", "SetFarmLevel", "设置农场等级", false)]
    void SetFarmLevel(string farmName,int level)
    {
        // Only the level is passed on; FarmModule.SetLevel receives no farm name.
        Module<Cyrivan.HomeNs.FarmModule>.Self.SetLevel(level);
    }





    [Comond("农场", "SetHomeLevel", "设置家等级", false)]
    void SetHomeLevel(int level)
    {
        // Assigns HomeLevel directly, so any range check depends on that property's setter.
        Module<Cyrivan.HomeNs.HomeModule>.Self.HomeLevel = level;
    }
    [Comond("农场", "SetFactoryLevel", "设置工坊等级", false)]
    void SetFactoryLevel(int level)
    {
        Module<Cyrivan.HomeNs.HomeModule>.Self.FactoryLevel = level;
    }
    #endregion
    #region 动画
    [Comond("动画", "ShowTreasureAnim", "获得稀有物品动画 ", false)]
    void ShowTreasureAnim()
    {
        // Shows the treasure animation on the player with the argument 1.
        Module<Player>.Self.ShowTreasure(1);
    }
    [Comond("动画", "HideTreasureAnim", "获得稀有物品动画 ", false)]
    void HideTreasureAnim()
    {
    }
    #endregion
    #region 控制
    [Comond("控制", "EndFreeMove", "关闭自由移动 ", false)]
    public void EndFreeMove()
    {
        // Adds a MoveTest component and immediately schedules it for destruction; Destroy takes
        // effect at the end of the frame.
        MoveTest m = Module<Player>.Self.actor.gameObject.AddComponent<MoveTest>();
        GameObject.Destroy(m);
        ActorMotor move = Module<Player>.Self.actor.GetComponent<ActorMotor>();
        // Undoes StartFreeMove by turning the player's ActorMotor back on.
        move.enabled = true;
        // Pops the camera controller only when FreeCamera is the current one, so calling this
        // without StartFreeMove leaves other camera controllers on the stack.
        if (Cyrivan.CameraSystemNs.CameraManager.Instance.CurrentCameraControllerName == "FreeCamera")
            Cyrivan.CameraSystemNs.CameraManager.Instance.PopStackActiveController(true);
    }

    [Comond("摄像机", "ShowCameraWiggle", "显示摄像机震动 ", false)]
    public void ShowCameraWiggle()
    {
        // Both clip paths are passed together to ShowCameraWiggle.
        string[] CameraWiggleClips = new string[] { "Wiggle/JetpackWiggle_1","Wiggle/JetpackWiggle_2" };
        Cyrivan.CameraSystemNs.CameraManager.Instance.ShowCameraWiggle(CameraWiggleClips);
    }






    [Comond("天气", "PauseTime", "暂停时间流逝 ", false)]
    public void PauseTime()
    {
        // Adds the shared token as a stop reason; ResumeTime must remove the same token for time
        // to continue.
        Module<TimeManager>.Self.AddTimeStop(boolTure);
    }
    [Comond("天气", "ResumeTime", "继续时间流逝 ", false)]
    public void ResumeTime()
    {
        Module<TimeManager>.Self.RemoveTimeStop(boolTure);
    }

    [Comond("控制", "JetPack", "开启喷气背包 ", false)]
    public void StartJetPack()
    {
        Module<Player>.Self.ToggleJetPack();
    }
    [Comond("控制", "StartFreeMove", "开启自由移动 ", false)]
    public void StartFreeMove()
    {
        // Disables the player's ActorMotor and pushes the FreeCamera controller; EndFreeMove
        // reverses both steps.
        ActorMotor move = Module<Player>.Self.actor.gameObject.GetComponent<ActorMotor>();
        move.enabled = false;
        Cyrivan.CameraSystemNs.CameraManager.Instance.PushStackActiveController("FreeCamera", true);
    }

    [Comond("控制", "StaminaChange", "修改玩家体力", false)]
    public void Stamina(float value)
    {
        // Passes the value to ChangeStamina unchanged.
        Module<Player>.Self.ChangeStamina(value);
    }

    [Comond("控制", "DisableStamina", "不扣体力", false)]
    public void DisableStamina()
    {
        Module<Cyrivan.PlayerOperateNs.PlayerOperateModule>.Self.SetStaminaZeroValue();
    }

    [Comond("控制", "GoHome", "回家 ", false)]
    public void GoHome()
    {
        // Loads the PlayerHome scenario with 0 as the second argument.
        Module<Cyrivan.ScenarioNs.ScenarioModule>.Self.LoadScenario("PlayerHome", 0);
    }

    [Comond("控制", "ComsumeDurability", "消耗耐久度", false)]
    public void ComsumeDurability(int count)
    {
        // Consumes durability of the held item once per iteration; a count of 0 or less does
        // nothing.
        for (int i = 0; i < count; i++)
        {
            Module<Player>.Self.ComsumeHoldItemDurability();
        }
    }

    #endregion
    #region UI
    [Comond("UI", "HomeNameSetting", "家园名称设定 ", false)]
    public void HomeNameSetting()
    {
        // Opens the panel through a message with no arguments rather than by calling the UI
        // directly.
        Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("HomeNameEditPanel", null, Cyrivan.MessageSystem.DispatchType.IMME, 2f);
    }

    [Comond("UI", "SetAllUIActive", "显示/隐藏全部UI", false)]
    public void SetAllUIActive(bool active)
    {
        Cyrivan.UISystemNs.UIStateComm.Instance.SetAllUIActive(active);
    }
    [Comond("UI", "SetIndicatorUIActive", "显示/隐藏人物头顶UI", false)]
    public void SetIndicatorUIActive(bool active)
    {
        Cyrivan.UISystemNs.UIStateComm.Instance.SetIndicatorUIActive(active);
    }

    [Comond("UI", "SetInteractHintUIActive", "显示/隐藏操作提示UI", false)]
    public void SetInteractHintUIActive(bool active)
    {
        Cyrivan.UISystemNs.UIStateComm.Instance.SetInteractHintUIActive(active);
    }
    #endregion


    #region 送礼

    [Comond("送礼", "ForceGiveGift_Normal", "强行送礼-一般 ", false)]
    public void GiveGift_Normal()
    {
        // The buffer holds 100 colliders, so OverlapBoxNonAlloc reports at most 100 hits, and
        // count is never larger than the buffer.
        Collider[] colliders = new Collider[100];
        // Vector3.one * 10 is the half extent, so the box is a 20-unit cube centred on the player.
        int count = Physics.OverlapBoxNonAlloc(Module<Player>.Self.GamePos, Vector3.one * 10.0f, colliders);
        for (int j = 0; j < count; j++)
        {
            // GetComponentInChildren also checks the collider's own object, so a collider on an
            // actor's root or on any of its children is found.
            Actor actor = colliders[j].gameObject.GetComponentInChildren<Actor>();
            // The player's own collider is skipped so that the gift goes to someone else.
            if (actor == Module<Player>.Self.actor)
            {
                continue;
            }
            if (actor != null)
            {
                Module<FavorManager>.Self.GainFavorValue(actor.id, 15, true);
                // Only the first non-player actor in the order the physics query returns gets the
                // 15 points; the loop then stops.
                break;
            }
        }
    }

    [Comond("送礼", "ForceGiveGift_Dislike", "强行送礼-不喜欢 ", false)]
    public void GiveGift_Dislike()
    {
        // Same search as GiveGift_Normal, but the first actor found loses 10 favor points.
        Collider[] colliders = new Collider[100];
        int count = Physics.OverlapBoxNonAlloc(Module<Player>.Self.GamePos, Vector3.one * 10.0f, colliders);
        for (int j = 0; j < count; j++)
        {
            Actor actor = colliders[j].gameObject.GetComponentInChildren<Actor>();
            if (actor == Module<Player>.Self.actor)
            {
                continue;
            }
            if (actor != null)
            {                
                Module<FavorManager>.Self.GainFavorValue(actor.id, -10, true);
                break;
            }
        }
    }

    [Comond("送礼", "ForceGiveGift_Like", "强行送礼-喜欢 ", false)]
    public void GiveGift_Like()
    {
        // Same search again; the first actor found gains 60 points, and its id and name are logged
        // first.
        Collider[] colliders = new Collider[100];
        int count = Physics.OverlapBoxNonAlloc(Module<Player>.Self.GamePos, Vector3.one * 10.0f, colliders);
        for (int j = 0; j < count; j++)
        {
            Actor actor = colliders[j].gameObject.GetComponentInChildren<Actor>();
            if (actor == Module<Player>.Self.actor)
            {
                continue;
            }
            if (actor != null)
            {
                Debug.Log("[Debug]actor.id: " + actor.id + " name: " +actor.actorName);
                Module<FavorManager>.Self.GainFavorValue(actor.id, 60, true);
                break;
            }
        }
    }
    #endregion

    #region 好感度

    
    [Comond("好感度", "Civil_Favor_Change", "修改公民好感度", false)]
    public void Civil_Favor_Change(int gainValue)
    {
        // Clears IsDebut for every favor object whose ID matches a live actor in ActorMgr; objects
        // with no matching actor keep their flag.
        FavorObject[] favorObjs = Module<FavorManager>.Self.GetAllFavorObjects();
        foreach (FavorObject favor in favorObjs)
        {
            if (Module<ActorMgr>.Self.Get(favor.ID) != null)
                favor.IsDebut = false;
        }

        // Runs after the loop, so the flags above are already cleared when the gift value is
        // applied to all favor objects.
        Module<FavorManager>.Self.GiveGiftToAllFavorObject(gainValue);
    }
    [Comond("好感度", "ShowFavorDebuger", "显示好感度调试器", false)]
    public void ShowFavorDebugger()
    {
        // Adds the debugger only if none is attached, so repeated calls do not stack several
        // debuggers on TransRoot.
        if (Cyrivan.TransRoot.self.GetComponent<FavorManagerDebuger>() == null)
            Cyrivan.TransRoot.self.gameObject.AddComponent<FavorManagerDebuger>();
    }
    [Comond("好感度", "HideFavorDebuger", "隐藏好感度调试器", false)]
    public void HideFavorDebugger()
    {
        // Removes the debugger that ShowFavorDebugger attached to the same TransRoot object.
        Destroy(Cyrivan.TransRoot.self.GetComponent<FavorManagerDebuger>());
    }
    #endregion
    
    
    #region 小游戏

    [Comond("MiniGame", "Gobang", "五子棋", false)]
    public void StartGobang()
    {
        // A new GobangGame instance is created for each call.
        Module<Cyrivan.NminiGamesNs.MiniGameMgr>.Self.Enter(new GobangGame());
    }

    [Comond("MiniGame", "EnableInfinityPK", "打开无限PK", false)]
    public void Enable_InifinityPK()
    {
        Debug.LogError("这里使用了WorldCahceManager，需要重写！");
    }
    [Comond("MiniGame", "DisableInfinityPK", "关闭无限PK", false)]
    public void Disable_InifinityPK()
    {
        Debug.LogError("这里使用了WorldCahceManager，需要重写！");
    }

    [Comond("MiniGame", "DrawLine", "画线小游戏", false)]
    public void StartDrawLineGame()
    {
        // Starts the draw-line game with the named configuration and null for the other three
        // arguments.
        Module<Cyrivan.NminiGamesNs.MiniGameMgr>.Self.Enter(new DrawLineGame("DrawlineGame_Default", null, null, null));
    }



    #endregion
    #region 修理/打造


    [Comond("修理", "AddRepairMaterial0", "添加修理三轮车材料 ", false)]
    public void AddRepairMaterial0()
    {
        // Delegates to a static helper on SceneItemBrokenStuff.
        SceneItemBrokenStuff.AddRepairMaterial0();
    }
    [Comond("组装", "AddCreationMaterial0", "添加组装飞机的材料 ", false)]
    public void AddCreationMaterial0()
    {
        // Delegates to a static helper on CreationRefData.
        CreationRefData.AddCreationMaterial0();
    }




    #endregion

    #region 场景物品


    [Comond("场景物品", "SetSceneItemPosRot", "改变场景物品位置 ", false)]
    public void SetSceneItemPosRot(int type, int id, string sceneName, float x, float y, float z, float rotX, float rotY, float rotZ)
    {
        // The int type is cast to SceneItemType, and the six floats form the position and rotation
        // vectors passed to SetPosRot.
        Module<SceneItemManager>.Self.SetPosRot((SceneItemType)type, id, sceneName, new Vector3(x, y, z), new Vector3(rotX, rotY, rotZ));
    }
        #endregion
    #region 组装

    [Comond("组装物品", "CheatCreationItem", "直接完成组装 ", false)]
    public void CheatCreationItem()
    {
        // Asks the creation factory to finish the current creation at once.
        Module<CreationFactoryManager>.Self.CheatFinishCreateion();
    }

    #endregion
    #region Util
    [Comond("Util", "GreenBar", "文字过滤",false)]
    public void GreenBar(string text)
    {
        // Logs red text if the filter finds a blocked word in the text and green text if it does
        // not; the color tags are Unity console rich text.
        bool dirty = Module<Cyrivan.GreenBarNs.GreenBarModule>.Self.HasDirtyWord(text);
        if (dirty)
        {
            Debug.Log("<color=red>[" + text + "]has dirty word</color>");
        }
        else
        {
            Debug.Log("<color=green>[" + text + "[has no dirty word</color>");
        }
    }

    [Comond("Util", "AddExp", "加经验", false)]
    public void AddExp(int exp)
    {
        Module<Player>.Self.AddExp(exp);
    }
    [Comond("Util", "Gc", "内存回收", false)]
    public void Gc()
    {
        // Unloads unused assets first, then runs a full managed garbage collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    [Comond("Util", "ViewChildrenCount", "game object 子节点数量", false)]
    public void ViewChildrenCount(string objName)
    {
        // Finds the object by name or path and attaches a ChildrenViewer; inactive objects are not
        // found, and each call adds another viewer.
        GameObject obj = GameObject.Find(objName);
        if (obj != null)
            obj.AddComponent<ChildrenViewer>();
    }
    #endregion
    #region 邮件
    [Comond("Mail", "AddMail", "添加邮件", false)]
    void AddMail()
    {
        // Creates the mail items with IDs 1 to 24 and sends each one to the mailbox.
        for (int i = 0; i < 24; i++)
        {
            Cyrivan.MailNs.MailItemBase mailData = Cyrivan.MailNs.MailFactory.Create(i + 1);

            Module<Cyrivan.MailNs.MailManager>.Self.SendToMailBox(mailData);

        }
    }
    [Comond("Mail", "AddMailByID", "添加邮件", false)]
    void AddMailByID(int id)
    {
        // Creates one mail from the given ID and sends it, as AddMail does for each ID in its
        // loop.
        Cyrivan.MailNs.MailItemBase mailData = Cyrivan.MailNs.MailFactory.Create(id);

        Module<Cyrivan.MailNs.MailManager>.Self.SendToMailBox(mailData);
    }
    #endregion
    #region Terrain
    [Comond("Terrain", "TreeSwitchPrototype", "更换树木原型",false)]
    public void TreeSwitchPrototypeTest()
    {
        // Switches the tree prototypes to the MBad style; TreeSwitchRestore switches them back
        // with "None".
        Module<Cyrivan.TreeNs.TreesManager>.Self.SetPrototypeStyle("MBad");
    }

    [Comond("Terrain", "TreeSwitchRestore", "恢复树木原型", false)]
    public void TreeSwitchPrototyperRestore()
    {
        Module<Cyrivan.TreeNs.TreesManager>.Self.SetPrototypeStyle("None");
    }
    #endregion
    #region trialdungeon

    [Comond("TrialDungeon", "KillAllCurFloorMonster", "杀死副本当前层所有怪",false)]
    public void KillAllCurFloorMonster()
    {
        // Kills all monsters on the current floor of the trial dungeon.
        Module<TrialRandomDungeonManager>.Self.KillAllMonster();
    }
    [Comond("TrialDungeon", "TrialDungeonOpenAll", "打开副本当前层", false)]
    public void TrialDungeonCheatOpenAllFloor()
    {
        Module<TrialRandomDungeonManager>.Self.CheatOpenAllFloor();
    }
    #endregion
    #region lockSave
    [Comond("Record", "LockSave", "锁定存档", false)]
    public void LockArchive(int cateIndex, int unitIndex)
    {
        // Picks a summary by category index, then by unit index within that category, so both
        // indices must be within the lists GetSortedSummary returns.
        Archive.LockArchive(Module<GameMgr>.Self.GetSortedSummary()[cateIndex][unitIndex]);
    }
    #endregion
    
    #region npc关系
    [Comond("Relation", "SetNpcRelation", "设置npc关系", false)]
    public void SetNpcRelation(int npcId,int relationId)
    {
        // An int cast to an enum is not checked in C#, so a relationId outside the defined
        // FavorRelationshipId members is passed on as it is.
        FavorUtility.SetNpcRelation(npcId, (FavorRelationshipId)relationId);
    }
    #endregion

    #region 合成

    [Comond("Compound", "AddCompoundBook", "添加合成书", false)]
    void AddCompoundBook()
    {
        // Five fixed item IDs, one of each; all of them start with 500, the prefix AddAllItem
        // skips.
        int[] bookId =
        new int[] { 5000110, 5000113, 5000135, 5000137,5000138 };
        for (int i = 0; i < bookId.Length; i++)
        {
            Module<Player>.Self.bag.AddItem(bookId[i],1);
        }
        
    }
    #endregion
    #region 动态场景
    [Comond("动态场景", "ResetDynamicRoomScene", "重置动态场景", false)]
    public void ResetDynamicScene(string sceneName)
    {
        // Resets the named dynamic room scene.
        Module<DynamicRoomSceneManager>.Self.ResetScene(sceneName);
    }
    #endregion

    #region 测试属性Text
    [Comond("Text", "TestFeatureDesc", "显示属性描述", false)]
    public void TestFeatureText()
    {
        // Formats two description templates, each with a value that has the "(+)" marker and one
        // that does not, and logs all four results as errors so they stand out in the console.
        string desc = "攻击力 + {0:FeatureApplyValue}";
        string data = "Attack_(+)52";
        string data2 = "Attack_0.5";

        Debug.LogError(TextMgr.GetFeatureDescription(desc, data));
        Debug.LogError(TextMgr.GetFeatureDescription(desc, data2));

        string desc2 = "暴击率 + {0:FeaturePercent}";
        string data3 = "Critical_(+)0.5";
        string data4 = "Critical_0.5";

        Debug.LogError(TextMgr.GetFeatureDescription(desc2, data3));
        Debug.LogError(TextMgr.GetFeatureDescription(desc2, data4));

    }
    #endregion

    #region 钓鱼作弊

    [Comond("Fishing", "CheatFishing", "钓鱼作弊（1=开启/others=关闭）", false)]
    public void CheatFishing(int setTrue)
    {
        // Only 1 turns the flag on; any other value, such as 0 or 2, turns it off.
        if (setTrue == 1)
        {
            Module<Cyrivan.NminiGamesNs.MiniGameMgr>.Self.cheatFlag = true;
        }
        else
        {
            Module<Cyrivan.NminiGamesNs.MiniGameMgr>.Self.cheatFlag = false;
        }
    }
    #endregion

    #region 钓鱼添加物品

    [Comond("Fishing", "AddFishingItem", "添加钓鱼工具", false)]
    public void AddFishingItem()
    {
        // Adds two tools one at a time and one more item with a count of 999.
        Module<Player>.Self.bag.AddItem(1005001);
        Module<Player>.Self.bag.AddItem(1005002);
        Module<Player>.Self.bag.AddItem(2030001,999);
    }
    #endregion
}
