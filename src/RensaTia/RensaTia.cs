/*
 * Map and scene-item components, plus the bus-stop transfer flow. SceneItem_IMap and
 * SceneItem_IMapChange add themselves to MapMgr in Awake and remove themselves in OnDestroy.
 * SceneItem_IMap derives the map icon and hover text from mission and store state, while
 * SceneItem_IMapChange shows a fixed icon. SceneItemTransfer_IMap adds a transfer: it checks the
 * time, blocks input, stops time and plays a departure cutscene. On the departure cutscene's skip
 * message it fades, moves the player and plays an arrival cutscene; the next skip message then
 * restores input and time. SceneItemRoot runs delayed callbacks through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using CustomData;
using CutScene;
using SkillAsset;
using Cyrivan.ActorNs;
using ItemAsset;
using Cyrivan.MessageSystem;
using Cyrivan.Maths;
using Cyrivan.ItemSystem;
using Cyrivan.PeCreature;
using Cyrivan.ScenarioNs;
using Cyrivan.MapNs;
using Cyrivan.Projectile;
using UnityEngine.UI;
using Cyrivan.Missions;
using Cyrivan.MapProcess;
using Cyrivan.FavorSystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.StoreNs;
using ModuleNs = Cyrivan.ModuleNs;

namespace RensaTia
{
    public class SceneItemRoot : MonoBehaviour
    {
        /// <summary>
        /// The coroutine runs on this MonoBehaviour, so Unity stops it if this object is disabled
        /// or destroyed before the delay ends.
        /// </summary>
        public void ExecDelayAction(float time, Action<int, Vector3, Vector3, Actor> action, int id, Vector3 pos, Vector3 rot, Actor actor = null)
        {
            StartCoroutine(DelayAction(time, action, id, pos, rot, actor));
        }

        private IEnumerator DelayAction(float time, Action<int, Vector3, Vector3, Actor> action, int id, Vector3 pos, Vector3 rot, Actor actor = null)
        {
            yield return new WaitForSeconds(time);

            // A null action is skipped after the wait.
            if (action != null)
            {		
                action(id, pos, rot, actor);		
            }
        }
    }

    public class SceneItemTransfer_IMap : SceneItem_IMap, IMap
    {
        /// <summary>
        /// Optional; when it is unset, TransPoint falls back to this object's own transform.
        /// </summary>
        [SerializeField]
        private Transform transferPoint = null;
        /// <summary>
        /// delayTime1 is the fade duration. The move happens delayTime1 + onBusDelay seconds, 0.7
        /// s, after the skip message.
        /// </summary>
        private float delayTime1 = 0.2f;
        private float onBusDelay = 0.5f;

        public Transform TransPoint
        {
            get { return transferPoint == null ? transform : transferPoint; }
        }

        float IMap.GetDisplayInfoEnableFactor()
        {
            return -1;
        }

        /// <summary>
        /// This class re-implements IMap, so this method replaces the base icon for IMap callers.
        /// Both branches return TRANSFERPOINT, so any item that can transfer shows that icon ahead
        /// of mission icons.
        /// </summary>
        MapIcon IMap.GetIcon()
        {
            if (sItem.CanTransfer())
            {
                if (sItem.Type == SceneItemType.BusStop)
                {
                    return MapIcon.TRANSFERPOINT;
                }
                else
                {
                    return MapIcon.TRANSFERPOINT;
                }
            }

            if (sItem.EnableIndicator)
            {
                MissionIconType missionIcon = sItem.GetMissionIcon();
                if (missionIcon == MissionIconType.MainSubmit)
                {
                    return MapIcon.TrunkAccomplish;
                }
                else if (missionIcon == MissionIconType.SideSubmit)
                {
                    return MapIcon.BranchAccomplish;
                }
                else if (missionIcon == MissionIconType.MainRunning)
                {
                    return MapIcon.TrunkTalk;
                }
                else if (missionIcon == MissionIconType.SideRunning)
                {
                    return MapIcon.BranchTalk;
                }
                else if (missionIcon == MissionIconType.MainReceive)
                {
                    return MapIcon.TrunkGetable;
                }
                else if (missionIcon == MissionIconType.SideReceive)
                {
                    return MapIcon.BranchGetable;
                }
            }

            // The store icon is used only when no mission icon was returned.
            if (sItem.StoreId > 0)
                return StoreIdToMapIcon.Instance.GetIcon(sItem.StoreId);

            return MapIcon.MAX;
        }

        /// <summary>
        /// These static lock objects are shared by every instance; timeLock is the key passed to
        /// AddTimeStop and RemoveTimeStop.
        /// </summary>
        public static BoolTrue manualLocker = new BoolTrue();
        public static BoolTrue timeLock = new BoolTrue();

        public void DoBusStopTransfer()
        {
            if (sItem != null)
            {
                int errorCode;
                // Only bus stops are subject to the time check, and the error code is not used
                // here.
                if (sItem.Type == SceneItemType.BusStop && !CheckTimeEnough(out errorCode))
                    return;

                DoCGBusStopTransfer();
            }
        }

        /// <summary>
        /// The order is: block input, stop time, play the departure cutscene, then subscribe for
        /// its skip message.
        /// </summary>
        private void DoCGBusStopTransfer()
        {		
            //屏蔽角色输入
            MessageManager.Instance.Dispatch("ToggleCutscene", new object[] {true}, DispatchType.IMME, 2f);
            ModuleNs.Module<TimeManager>.Self.AddTimeStop(timeLock);

            string startingCG = GetStartingCG();

            //播放CG
            StoryHelper.PlayCG(startingCG);

            //CG skip消息接收
            MessageManager.Instance.Subscribe("OnCutSceneSkip", OnCutSceneEnd);
        }

        public void OnCutSceneEnd(object[] objs)
        {
            // The first argument is expected to be the cutscene name as a string.
            string cutSceneName = (string)objs[0];

            // A departure name fades in, then after the delay stops the cutscene, moves the player
            // and plays the arrival cutscene. The arrival cutscene's skip then takes the else
            // branch.
            if(IsStartingCG(cutSceneName))
            {
                FadeMask.Instance.FadeIn(0f, delayTime1);
                TaskRunner.Instance.RunDelayTask(delayTime1 + onBusDelay, false, () =>
                {
                    CutSceneMngr.Instance.Stop();
                    if (sItem.Type == SceneItemType.BusStop)
                    {
                        // Only bus stops advance the clock by the transfer minutes and change
                        // stamina.
                        ModuleNs.Module<TimeManager>.Self.JumpToTime(ModuleNs.Module<TimeManager>.Self.DateTime.AddMinutes(GetTransferTime()), TimeManager.JumpingType.System);
                        ModuleNs.Module<Player>.Self.ChangeStamina(GetTransferStamina());
                    }
                    // The player is placed at TransPoint's position and rotation in this item's
                    // scene.
                    ModuleNs.Module<ScenarioModule>.Self.TransferToScenario(sItem.SceneName, TransPoint.position, TransPoint.eulerAngles);
                    FadeMask.Instance.FadeOut(0f, delayTime1);

                    //播放结尾CG
                    CutSceneMngr.Instance.Play(GetTerminalCG());
                });
            }
            else if (!IsStartingCG(cutSceneName))
	        {
                // This restores what DoCGBusStopTransfer changed: it unsubscribes, re-enables
                // input and removes the time stop.
                StoryHelper.StopCG();
                MessageManager.Instance.Unsubscribe("OnCutSceneSkip", OnCutSceneEnd);
                MessageManager.Instance.Dispatch("ToggleCutscene", new object[] {false}, DispatchType.IMME, 2f);	
                ModuleNs.Module<TimeManager>.Self.RemoveTimeStop(timeLock);
	        }
        }

        public bool CheckMoneyEnough()
        {
            int needMoney = GetTransferMoney();
                // Since GetTransferMoney returns 0, this is false only when Money is negative.
                if (ModuleNs.Module<Player>.Self.bag.Money < needMoney)
                {
                    return false;
                }
            return true;
        }

        public bool CheckTimeEnough(out int errorCode)
        {
            // Transfer is blocked when the hour is 1 to 4 and the minute is over 30. At 2:45 it is
            // blocked; at 2:15 or 0:45 it is allowed.
            if (ModuleNs.Module<TimeManager>.Self.DateTime.Hour >= 1 && ModuleNs.Module<TimeManager>.Self.DateTime.Minute > 30 &&
                ModuleNs.Module<TimeManager>.Self.DateTime.Hour <= 4)
            {
                errorCode = 1;
                return false;
            }
            int tsTime = GetTransferTime();
            if (tsTime > 60)
            {
                errorCode = 2;  // 交通工具时间不足代码
                return false;
            }

            errorCode = -1;
            return true;
        }

        public int GetTransferMoney()
        {
            return 0;
        }

        public int GetTransferTime()
        {
            // The time is the distance to TransPoint divided by 20, rounded up and capped at 60. A
            // distance of 130 gives 6.5, rounded to 7 minutes; a distance of 2000 gives 60.
            int time = Mathf.CeilToInt((TransPoint.position - ModuleNs.Module<Player>.Self.GamePos).magnitude / 20);
            return Mathf.Clamp(time, time, 60);
        }

        public int GetTransferStamina()
        {
            // Integer division, so 7 minutes gives 2.
            return GetTransferTime() / 3;
        }

        string IMap.GetDisplayInfo()
        {
            return string.Empty;
        }

        private string GetStartingCG()
        {
            // A squared distance under 25 means the player is within 5 units. The landmarks are
            // tested in order, the first match wins, and the fallback is the last name.
            int factor = 25;
            if ((ModuleNs.Module<Player>.Self.GamePos - SceneItemConstants.SawmillPos).sqrMagnitude < factor)
            {
                return "DD_Fmcmk_Up_CG001";
            }
            if ((ModuleNs.Module<Player>.Self.GamePos - SceneItemConstants.PortPos).sqrMagnitude < factor)
            {
                return "DD_Gk_Up_CG001";
            }
            if ((ModuleNs.Module<Player>.Self.GamePos - SceneItemConstants.BridgePos).sqrMagnitude < factor)
            {
                return "DD_Qpb_Up_CG001";
            }
            if ((ModuleNs.Module<Player>.Self.GamePos - SceneItemConstants.VoxelPos).sqrMagnitude < factor)
            {
                return "DD_Fxmk_Up_CG001";
            }
            if ((ModuleNs.Module<Player>.Self.GamePos - SceneItemConstants.TrialDungeonPos).sqrMagnitude < factor)
            {
                return "DD_Tdg_Up_CG001";
            }
            if ((ModuleNs.Module<Player>.Self.GamePos - SceneItemConstants.WaterfallPos).sqrMagnitude < factor)
            {
                return "DD_SJJ_Up_CG001";
            }
			return "DD_Cmk_Up_CG001";
        }

        private string GetTerminalCG()
        {
            int factor = 25;
            // The same landmark test as GetStartingCG, applied to the destination TransPoint
            // instead of the player.
            if ((TransPoint.position - SceneItemConstants.SawmillPos).sqrMagnitude < factor)
            {
                return "DD_Fmcmk_Down_CG001";
            }
            if ((TransPoint.position - SceneItemConstants.PortPos).sqrMagnitude < factor)
            {
                return "DD_Gk_Down_CG001";
            }
            if ((TransPoint.position - SceneItemConstants.BridgePos).sqrMagnitude < factor)
            {
                return "DD_Qpb_Down_CG001";
            }
            if ((TransPoint.position - SceneItemConstants.VoxelPos).sqrMagnitude < factor)
            {
                return "DD_Fxmk_Down_CG001";
            }
            if ((TransPoint.position - SceneItemConstants.TrialDungeonPos).sqrMagnitude < factor)
            {
                return "DD_Tdg_Down_CG001";
            }
            if ((TransPoint.position - SceneItemConstants.WaterfallPos).sqrMagnitude < factor)
            {
                return "DD_SJJ_Down_CG001";
            }
			return "DD_Cmk_Down_CG001";
        }

        private bool IsStartingCG(string cgName)
        {
            // The departure names must match those returned by GetStartingCG, or OnCutSceneEnd
            // treats a departure as the arrival.
            if (cgName == "DD_Fmcmk_Up_CG001" || cgName == "DD_Cmk_Up_CG001"
                || cgName == "DD_Gk_Up_CG001" || cgName == "DD_Qpb_Up_CG001" || cgName == "DD_Fxmk_Up_CG001"
                || cgName == "DD_Tdg_Up_CG001" || cgName == "DD_SJJ_Up_CG001")
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// RequireComponent makes Unity add a SceneItem, so GetComponent in Awake finds one.
    /// </summary>
    [RequireComponent(typeof(SceneItem))]
    public class SceneItem_IMap : MonoBehaviour, IMap
    {
        protected SceneItem sItem;

        public SceneItem SItem { get { return sItem; }set { sItem = value; } }

        void Awake() 
        {
            sItem = GetComponent<SceneItem>();
            //添加到地图显示
            MapMgr.Instance.Add(this);
        }

        Vector3 IMap.GetPos()
        {
            return sItem.GetPos();
        }

        string IMap.GetScenarioName()
        {
           return sItem.SceneName;
        }

        /// <summary>
        /// Mission icons are used when the indicator is enabled, then the store icon. MAX is
        /// returned when neither applies.
        /// </summary>
        MapIcon IMap.GetIcon()
        {
            if (sItem.EnableIndicator)
            {
                MissionIconType missionIcon = sItem.GetMissionIcon();
                if (missionIcon == MissionIconType.MainSubmit)
                {
                    return MapIcon.TrunkAccomplish;
                }
                else if (missionIcon == MissionIconType.SideSubmit)
                {
                    return MapIcon.BranchAccomplish;
                }
                else if (missionIcon == MissionIconType.MainRunning)
                {
                    return MapIcon.TrunkTalk;
                }
                else if (missionIcon == MissionIconType.SideRunning)
                {
                    return MapIcon.BranchTalk;
                }
                else if (missionIcon == MissionIconType.MainReceive)
                {
                    return MapIcon.TrunkGetable;
                }
                else if (missionIcon == MissionIconType.SideReceive)
                {
                    return MapIcon.BranchGetable;
                }
            }

            if(sItem.StoreId > 0)
                return StoreIdToMapIcon.Instance.GetIcon(sItem.StoreId);

            return MapIcon.MAX;
        }
        
        float IMap.GetRadius()
        {
            return 0f;
        }

        /// <summary>
        /// A store's name takes precedence. Otherwise the first IconStackList entry is used: a
        /// mission entry with a valid id yields the running mission's bold name and description,
        /// and any other entry with a positive id yields its text.
        /// </summary>
        public virtual string GetHoverInfo()
        {
            if (sItem.StoreId > 0)
            {
                StoreManagerV40.Store store = ModuleNs.Module<StoreManagerV40>.Self.GetStore(sItem.StoreId);                
                return TextMgr.GetStr(store.storeData.nameId);
            }
            else if (sItem.IconStackList != null && sItem.IconStackList.Count > 0)
            {
                var iconInfo = sItem.IconStackList[0];
                if (iconInfo.type == HoverInfoType.Mission)
                {
                    if (iconInfo.infoId != -1)
                    {
                        var msn = ModuleNs.Module<MissionManager>.Self.GetMissionRunning().Find(it => it.InstanceID == iconInfo.infoId);
                        if (msn != null)
						{
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
							sb.AppendLine("<b>" + TextMgr.GetStr(msn.MissionShowName) + "</b>");
							sb.AppendLine(TextMgr.GetStr(msn.MissionDescribe));
							return sb.ToString();
						}
                    }
                }
				else if (iconInfo.infoId > 0)
				{
					return TextMgr.GetStr(iconInfo.infoId);
				}
            }

            // Also reached when a mission entry's id is -1 or no running mission has that
            // InstanceID.
            return null;
        }

        string IMap.GetDisplayInfo()
        {
            return string.Empty;
        }

        float IMap.GetDisplayInfoEnableFactor()
        {
            return -1;
        }

        void OnDestroy()
        {
            //移出地图显示
            MapMgr.Instance.Remove(this);
        }
    }

    [RequireComponent(typeof(SceneItem))]
    public class SceneItem_IMapChange : MonoBehaviour, IMap
    {
        protected SceneItem sItem;
        public Transform showPos;

        public SceneItem SItem { get { return sItem; } set { sItem = value; } }

        /// <summary>
        /// Set per instance; MAX is the same value SceneItem_IMap returns when it has no icon.
        /// </summary>
        public MapIcon mapIcon = MapIcon.MAX;

        void Awake()
        {
            sItem = GetComponent<SceneItem>();
            //添加到地图显示
            MapMgr.Instance.Add(this);
        }

        Vector3 IMap.GetPos()
        {
            // When showPos is set, it overrides the scene item's own position on the map.
            if (showPos == null)
                return sItem.GetPos();

            return showPos.position;
        }

        string IMap.GetScenarioName()
        {
            return sItem.SceneName;
        }

        MapIcon IMap.GetIcon()
        {
            return mapIcon;
        }

        float IMap.GetRadius()
        {
            return 0f;
        }

        public virtual string GetHoverInfo()
        {
            return null;
        }

        string IMap.GetDisplayInfo()
        {
            return string.Empty;
        }
        
        float IMap.GetDisplayInfoEnableFactor()
        {
            return -1;
        }

        void OnDestroy()
        {
            //移出地图显示
            MapMgr.Instance.Remove(this);
        }
    }
}
