/*
 * Drives the menu of one automated crafting machine: it lists the recipes the machine can run,
 * shows fuel and queue progress, and lets the player add fuel, queue a batch or cancel the queue.
 * Start reads the machine id, plug type, level and tab mode from the "AutomataMachine" message,
 * loads the machine through SetMachineId, lays out the tabs, then builds the first page with
 * ChangePage. ChangePage fills parallel lists of recipes and grid icons that FreshItem later
 * walks, and every player action ends by calling FreshItem, FreshInfo and ShowAutomatingItems to
 * redraw from the machine's state. Input handlers are subscribed in OnEnable and removed in
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cyrivan;
using Cyrivan.AudioNs;
using Cyrivan.UISystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.ItemSystem;
using Cyrivan.PlayerOperateNs;
using Cyrivan.GuildNs;
using Cyrivan.Missions;
using Cyrivan.MessageSystem;
using Cyrivan.CompoundSystem;
using Cyrivan.HomeNs;
using Cyrivan.UISystemNs.Grid;
using TweenerLib;
using ETipType = Cyrivan.UISystemNs.TipsLevel;
using UIBase = Cyrivan.UISystemNs.UIBase;

public class AutomataMachineMenuCtr : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] GameObject itemPrefab;
    [SerializeField] SynthesisPropsInfoCtr propsInfo;
    [SerializeField] TextMeshProUGUI tabName;
    [SerializeField] GameObject tabParent;
    [SerializeField] ScrollRect scroll;
    [SerializeField] Button addFuelBtn;
    [SerializeField] GameObject addFuelBtnParent;
    [SerializeField] UISlider slider;
    [SerializeField] Button startAutomataBtn;
    [SerializeField] Button stopBtn;
    [SerializeField] Button replenishBtn;
    [SerializeField] GameObject startAutomataBtnParent;
    [SerializeField] GameObject stopBtnParent;
    [SerializeField] GameObject replenishBtnParent;
    [SerializeField] TextMeshProUGUI fuelText;
    [SerializeField] TextMeshProUGUI fuelTimeText;
    [SerializeField] GameObject workingListGo;
    [SerializeField] UISlider fuelSlider;
    [SerializeField] Image fuelIcon;
    [SerializeField] TextMeshProUGUI progressText;
    [SerializeField] GameObject numberSelect;
    [SerializeField] UnityEngine.UI.GridLayoutGroup gridGroup;
    [SerializeField] Image[] tabIcons;
    [SerializeField] GameObject[] automatingObj;
    [SerializeField] TextMeshProUGUI guidTips;
    [SerializeField] UIBase.UITabTween tabTween;

    /// <summary>
    /// itemList, selectableList and gridElementList are filled together in ChangePage, one entry
    /// per shown recipe, so index i refers to the same recipe in each; FreshItem depends on this.
    /// </summary>
    List<CompoundItem> itemList = new List<CompoundItem>();
    List<Selectable> selectableList = new List<Selectable>();
    List<GridElement> gridElementList = new List<GridElement>();

    /// <summary>
    /// Set from the fourth message argument in Start; true selects the multi-tab layout walked
    /// through workTableIndex, false the two-tab layout walked through automataIndex.
    /// </summary>
    bool spliteTab;
    int curMaxCount;
    int curFuel;
    /// <summary>
    /// Item id of the recipe FreshInfo last found working, or -1 when none; CancelResult does
    /// nothing while it is -1.
    /// </summary>
    int workingId = -1;
    /// <summary>
    /// Page index as used by ChangePage: a category number compared with the recipe's CompoundType,
    /// or -1 for the mission page.
    /// </summary>
    int curPageIndex;

    CompoundItem curItem;

    AutomataMachineData machine;

    /// <summary>
    /// Mark icon of the grid entry whose recipe matches the machine's first queued item, hidden
    /// again when the queue is cancelled.
    /// </summary>
    GameObject markIcon;

    public AutomataMachineMenuCtr()
    {
        
    }

    /// <summary>
    /// Tab order for the split layout; each entry is a page index and -1 is the mission page, so
    /// stepping right from page 4 lands on the mission page.
    /// </summary>
    List<int> workTableIndex = new List<int> { 0, 1, 3, 4, -1 };
    /// <summary>
    /// Tab order for the unsplit layout: the machine's own page 0, then the mission page.
    /// </summary>
    List<int> automataIndex = new List<int> { 0, -1 };

    void Start()
    {
        var rect = GetComponent<RectTransform>();
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;
        var machineId = 0;
        var plugType = 0;
        var level = 0;
        // The locals keep their zero defaults unless the callback runs with a true result before
        // PullsMM returns, since they are read right after the call.
        MessageManager.Instance.PullsMM("AutomataMachine", (result, args) =>
        {
            if (result)
            {
                machineId = (int)args[0];
                plugType = (int)args[1];
                level = (int)args[2];
                spliteTab = (bool)args[3];
            }
        }, true);
        // Must run before InitTabIcon and ChangePage, which both read the machine loaded here.
        SetMachineId(machineId, plugType, level);
        InitTabIcon();
        slider.Value = 0;
        ChangePage(curPageIndex);
        ShowAutomatingItems();
    }

    void InitBinding()
    {
        // Paired with RemoveBiding through OnEnable and OnDisable, so the handlers are only live
        // while the menu is active.
        MessageManager.Instance.Subscribe("UIBaseTab", OnTabChangeInput);
        MessageManager.Instance.Subscribe("Automata_Confirm", OnConfirmInput);
        MessageManager.Instance.Subscribe("Automata_Stop", OnStopInput);
        MessageManager.Instance.Subscribe("Automata_AddFuel", OnAddFuelInput);
    }

    void RemoveBiding()
    {
        MessageManager.Instance.Unsubscribe("UIBaseTab", OnTabChangeInput);
        MessageManager.Instance.Unsubscribe("Automata_Confirm", OnConfirmInput);
        MessageManager.Instance.Unsubscribe("Automata_Stop", OnStopInput);
        MessageManager.Instance.Unsubscribe("Automata_AddFuel", OnAddFuelInput);
    }

    /// <summary>
    /// Moves one step along the active tab order by the offset in objs[0]. Example with spliteTab:
    /// on page 1 with offset +1, IndexOf gives 1, clamped 2, page 3. The clamp keeps the step from
    /// wrapping at either end and also pulls an IndexOf result of -1 back into range.
    /// </summary>
    private void OnTabChangeInput(object[] objs)
    {
        var index = (int)objs[0];
        var changeIndex = 0;
        var tabPage = 0;
        if (spliteTab)
        {
            changeIndex = workTableIndex.IndexOf(curPageIndex);
            changeIndex = Mathf.Clamp(changeIndex + index, 0, workTableIndex.Count - 1);
            changeIndex = workTableIndex[changeIndex];
        }
        else
        {
            changeIndex = automataIndex.IndexOf(curPageIndex);
            changeIndex = Mathf.Clamp(changeIndex + index, 0, automataIndex.Count - 1);
            changeIndex = automataIndex[changeIndex];
        }
        // The mission page has page index -1 but its tab sits after the others:
        // workTableIndex.IndexOf(-1) is 4, so the tween target is tab 5 in both layouts, matching
        // the sixth tab icon.
        if (changeIndex == -1)
        {
            tabPage = workTableIndex.IndexOf(changeIndex) + 1;
        }
        else
        {
            tabPage = changeIndex;
        }
        tabTween.ChangeTab(tabPage);
        ChangePage(changeIndex);
    }

    /// <summary>
    /// Confirm, stop and add-fuel inputs only act when a recipe is selected or the machine takes
    /// fuel.
    /// </summary>
    private void OnConfirmInput(object[] objs)
    {
        if (curItem != null)
        {
            StartAutomata();
        }
    }

    private void OnStopInput(object[] objs)
    {
        if (curItem != null)
        {
            CancelAutomata();
        }
    }
        
    private void OnAddFuelInput(object[] objs)
    {
        if (machine.machineData.fuelId == 0 || machine.machineData.MaxFuel == 0)
        {
            return;
        }
        AddFuel();
    }

    void OnEnable()
    {
        InitBinding();
        Module<AudioModule>.Self.PlayEffect2D(1, false);
    }

    void OnDisable()
    {
        RemoveBiding();
        Module<AudioModule>.Self.PlayEffect2D(63, false);
    }

    /// <summary>
    /// Expects at least six tab icons. In the split layout tabs 0 to 5 get sprites and positions 90
    /// apart, and tab 2 is hidden; decrementing tabIndex for i above 2 closes its gap, so x becomes
    /// 0, 90, 180 for tab 3, then 270 and 360.
    /// </summary>
    void InitTabIcon()
    {
        if (spliteTab)
        {
            for (int i = 0; i <= 4; i++)
            {
                tabIcons[i].transform.parent.gameObject.SetActive(true);
            }
            // Hidden after the loop above enables it along with the others.
            tabIcons[2].transform.parent.gameObject.SetActive(false);
            for (int i = 0; i <= 5; i++)
            {
                var tabIndex = i;
                if (i > 2)
                {
                    tabIndex--;
                }
                tabIcons[i].sprite = Resources.Load<Sprite>(ResPath.ItemTabIcon[i]);
                tabIcons[i].transform.parent.GetComponent<TweenLocalPosition>().from = new Vector3(tabIndex * 90, 0, 0);
                tabIcons[i].transform.parent.GetComponent<TweenLocalPosition>().to = new Vector3(tabIndex * 90, 10, 0);
                tabIcons[i].transform.parent.localPosition = new Vector3(tabIndex * 90, 0, 0);
            }
        }
        else
        {
            // Unsplit layout: only tab 0, showing the machine's own icon, and tab 5, the mission
            // tab moved to x 100, stay visible.
            tabIcons[5].transform.parent.GetComponent<TweenLocalPosition>().from = new Vector3(100, 0, 0);
            tabIcons[5].transform.parent.GetComponent<TweenLocalPosition>().to = new Vector3(100, 10, 0);
            tabIcons[5].transform.parent.localPosition = new Vector3(100, 0, 0);

            Sprite temp = Resources.Load<Sprite>(machine.machineData.tabIcon);
            // When the machine's stored icon path loads nothing, the icon of the type data for its
            // plug type and level is used and written back into the machine data.
            if (temp == null)
            {
                AutoMachineData data = Module<AutomataMgr>.Self.GetMachineDataByType(machine.machineData.plugType, machine.machineData.level);
                if (data != null)
                {
                    machine.machineData.tabIcon = data.tabIcon;
                    temp = Resources.Load<Sprite>(data.tabIcon);
                }
            }
            tabIcons[0].sprite = temp;
            tabIcons[5].sprite = Resources.Load<Sprite>(ResPath.ItemTabIcon[5]);
            for (int i = 1; i <= 4; i++)
            {
                tabIcons[i].transform.parent.gameObject.SetActive(false);
            }
        }

        // Recomputes the grid layout after tabs were shown or hidden.
        gridGroup.CalculateLayoutInputHorizontal();
    }

    /// <summary>
    /// Redraws the queue slots: slots below listMax are shown empty, then each queued item fills
    /// the slot of the same index with its icon and "result/count" text. Needs machine.items.Count
    /// to be no more than the number of slot objects.
    /// </summary>
    public void ShowAutomatingItems()
    {
        for (int i = 0; i < automatingObj.Length; i++)
        {
            automatingObj[i].GetComponent<Image>().gameObject.SetActive(false);
            if (i < machine.machineData.listMax)
            {
                automatingObj[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                automatingObj[i].transform.parent.gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < machine.items.Count; i++)
        {
            var temp = machine.items[i];
            ItemObject item = ItemObject.CreateItem(temp.itemId, 1);
            automatingObj[i].GetComponent<Image>().sprite = UIUtils.GetSpriteByPath(item.ItemBase.IconPath);
            automatingObj[i].transform.parent.gameObject.SetActive(true);
            automatingObj[i].gameObject.SetActive(true);
            automatingObj[i].GetComponentInChildren<TextMeshProUGUI>().text = (temp.GetResult() + "/" + temp.count);
        }
    }   

    /// <summary>
    /// Plug type 0 shows the guide tip and a title with level + 1, so level 0 reads as 1, and hides
    /// the progress slider and work list; other plug types show those two and hide the guide.
    /// </summary>
    public void SetMachineId(int machineId, int plugType, int level = 0)
    {
        machine = Module<AutomataMgr>.Self.GetMachine(machineId, plugType, level);
        machineId = machine.machineId;
        if (plugType == 0)
        {
            var title = string.Format(TextMgr.GetStr(100288), machine.machineData.level + 1);
            var guide = TextMgr.GetStr(100511);
            guidTips.text = guide;
            guidTips.transform.parent.gameObject.SetActive(true);
            MessageManager.Instance.Dispatch("ChangeCommonPageName", new object[] { TextMgr.GetStr(machine.machineData.nameId), title }, DispatchType.IMME, 2);
            slider.gameObject.SetActive(false);
            workingListGo.SetActive(false);
            guidTips.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            workingListGo.SetActive(true);
            slider.gameObject.SetActive(true);
            guidTips.transform.parent.gameObject.SetActive(false);
            MessageManager.Instance.Dispatch("ChangeCommonPageName", new object[] { TextMgr.GetStr(machine.machineData.nameId) }, DispatchType.IMME, 2);
        }
    }

    [ExposeMethod]
    public void ChangePage(int pageIndex)
    {
        if (curPageIndex != pageIndex)
        {
            curItem = null;
        }
        curPageIndex = pageIndex;
        GameUtils.ClearChildren(tabParent);
        selectableList.Clear();
        gridElementList.Clear();
        itemList.Clear();
        // The scrollbar stays off while children are cleared and added, and is turned back on
        // after the loop.
        scroll.verticalScrollbar.enabled = false;
        propsInfo.SetProps(null, 1);
        // With no machine the page stays empty after clearing.
        if (machine == null)
        {
            return;
        }
        List<CompoundItem> items = new List<CompoundItem>();
        if (pageIndex == -1)
        {
            items = GetMissionItemList();
        }
        else
        {
            items = GetItemList();
        }
        if (items != null)
        {
            foreach (var item in items)
            {
                // Unsplit layout filters by plug type only; the split layout also requires the
                // recipe's CompoundType to equal the page index, except on the mission page.
                if (!spliteTab)
                {
                    if (item.m_plugInType != machine.machineData.plugType)
                    {
                        continue;
                    }
                }
                else
                {
                    if (pageIndex != -1)
                    {
                        if ((int)item.CompoundType != pageIndex || item.m_plugInType != machine.machineData.plugType)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (item.m_plugInType != machine.machineData.plugType)
                        {
                            continue;
                        }
                    }
                }
                // A locked recipe is still shown if its unlock level is not above the machine
                // level, for example unlock level 2 on a level 2 machine.
                if (!item.Unlocked)
                {
                    if (item.m_UnlockLv > machine.machineData.level)
                    {
                        continue;
                    }
                }

                var temp = GameUtils.AddChild(tabParent.gameObject, itemPrefab.gameObject).GetComponentInChildren<GridIconWithNumAndName>();
                // Per-iteration copies, so each icon's handlers select their own recipe and skip
                // their own icon when deselecting the rest.
                CompoundItem temp2 = item;
                ItemCommon ic = ItemObject.CreateItem(item.itemId, 1).ItemBase;
                itemList.Add(item);
                selectableList.Add(temp.selectableBg);
                gridElementList.Add(temp);
                SetItemData(temp, item, ic);
                temp.onSelectBg += (int o) =>
                {
                    curItem = temp2;
                    FreshInfo();
                };
                // Second handler on the same event clears the highlight of every other icon so one
                // stays selected.
                temp.onSelectBg += o =>
                {
                    foreach (var tmp in gridElementList)
                    {
                        if (tmp != temp)
                        {
                            tmp.SelectBg(false);
                        }
                    }
                };
            }
        }

        scroll.verticalScrollbar.enabled = true;
        // Scrollbar value 1 is the top; it is set again after a 0.5 delay through the task runner
        // so the reset also applies after the grid has been laid out.
        scroll.verticalScrollbar.value = 1.0f;
        if (scroll.verticalScrollbar)
        {
            Singleton<TaskRunner>.Instance.RunDelayTask(0.5f, true, () =>
            {
                scroll.verticalScrollbar.value = 1.0f;
            });
        }
        FreshInfo();
    }

    /// <summary>
    /// Fills one grid icon. The count shown is how many can be crafted, capped by the room left for
    /// this item: itemMaxCount 10 with 7 already in the machine and 5 craftable gives x3; zero or
    /// less shows no number.
    /// </summary>
    void SetItemData(GridIconWithNumAndName icon, CompoundItem item, ItemCommon ii)
    {
        var tempIcon = icon;
        var temp = item;
        tempIcon.clickIcon.sprite = UIUtils.GetSpriteByPath(ii.IconPath);
        tempIcon.targetName.text = temp.Name;
        int cnt = machine.GetItemCount(temp.itemId);
        int num = Module<CompoundManager>.Self.GetCompoundCount(temp, OperateType.Compound);
        num = num > machine.machineData.itemMaxCount - cnt ? machine.machineData.itemMaxCount - cnt : num;
        if (num > 0)
        {
            tempIcon.num.text = "x" + num.ToString();
        }
        else
        {
            tempIcon.num.text = string.Empty;
        }
        // Takes selection when nothing is selected, when this is the selected recipe, or when it
        // matches the machine's first queued item; during a rebuild with no selection the first
        // icon added is selected, and a later match of the queued item takes over.
        if (curItem == null || curItem.itemId == item.itemId || (machine.machineData.items.Count > 0 && item.itemId == machine.machineData.items[0].itemId))
        {
            curItem = item;
            SelectBg(tempIcon);
            curItem = temp;
            FreshInfo();
        }
        if (machine.machineData.items.Count > 0 && item.itemId == machine.machineData.items[0].itemId)
        {
            markIcon = tempIcon.markIcon.gameObject;
            tempIcon.markIcon.gameObject.SetActive(true);
        }

        var isEnough = Module<CompoundManager>.Self.CheckMatEnough(temp, OperateType.Compound);
        // TextMesh Pro rich-text colours: grey when the materials are not enough, blue when they
        // are.
        if (!isEnough)
        {
            tempIcon.targetName.text = "<#A1A1A1FF>" + temp.Name + "</color>";
        }
        else
        {
            tempIcon.targetName.text = "<#3C83A8FF>" + temp.Name + "</color>";
        }
    }

    /// <summary>
    /// Re-applies SetItemData to every icon, relying on itemList and gridElementList holding the
    /// same recipe at each index.
    /// </summary>
    void FreshItem()
    {
        if (itemList == null)
        {
            return;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i];

            var temp = gridElementList[i] as GridIconWithNumAndName;
            SetItemData(temp, item, ItemObject.CreateItem(item.itemId, 1).ItemBase);
        }
    }

    /// <summary>
    /// Time for one unit: plug time times the machine's skill scale, divided by its speed buffer;
    /// plug time 60, scale 0.5 and buffer 2 give 15.
    /// </summary>
    public float GetTotalTime(CompoundItem item, AutomataMachineData m)
    {
        return (item.m_plugTime * m.skillTimeScale) / m.GetSpeedBuffer();
    }

    /// <summary>
    /// Redraws the side panel from curItem and the machine: tab title, fuel row, progress, and
    /// which buttons show or accept input. With no selection it clears the panel and returns early.
    /// </summary>
    void FreshInfo()
    {
        if (curPageIndex == -1)
        {
            tabName.text = TextMgr.GetStr(9);
        }
        else
        {
            tabName.text = TextMgr.GetStr(100018);
            if (machine.machineData.plugType == 0)
            {
                tabName.text = TextMgr.GetStr(TextConst.AutomataTabNames[curPageIndex]);
            }
        }

        if (curItem == null)
        {
            propsInfo.SetProps(null, 1);
            startAutomataBtn.interactable = false;
            stopBtnParent.SetActive(false);
            progressText.text = string.Empty;
            slider.Value = 0;
            return;
        }

        startAutomataBtn.interactable = true;
        var spawnTime = GetTotalTime(curItem, machine);
        var text = GameUtils.MinuteConverTime((int)spawnTime);
        progressText.text = text;
        propsInfo.SetProps(curItem, 1);
        // Remaining fuel time is lastFuel_F times minutesPerFuel, for example 2.5 times 30 gives
        // 75, wrapped in parentheses only when the conversion returns text.
        string temp = GameUtils.MinuteConverTime((int)(machine.lastFuel_F * machine.machineData.minutesPerFuel));
        if (!string.IsNullOrEmpty(temp))
        {
            temp = "(" + temp + ")";
        }
        AutomataItem resultItem = Module<AutomataMgr>.Self.GetAutomataItem(machine.machineId, curItem.itemId);
        // Three fuel cases: a working power machine that has load shows a fixed text instead of
        // fuel, a machine without fuel id or capacity hides the fuel row, and otherwise the count,
        // icon and add button show.
        if (machine.PowerMachineWorking && machine.IsPowerLoad)
        {
            fuelText.text = TextMgr.GetStr(100795);
            fuelIcon.transform.parent.gameObject.SetActive(false);
            addFuelBtnParent.SetActive(false);
        }
        else if (machine.machineData.fuelId == 0 || machine.machineData.MaxFuel == 0)
        {
            fuelText.gameObject.SetActive(false);
            fuelIcon.transform.parent.gameObject.SetActive(false);
            addFuelBtnParent.SetActive(false);
        }
        else
        {
            // The rounded-up count is shown, so 2.4 fuel reads as 3; red when it rounds to zero or
            // less.
            var ceil = Mathf.CeilToInt(machine.lastFuel_F);
            if (Mathf.CeilToInt(machine.lastFuel_F) <= 0)
            {
                fuelText.text = ItemObject.CreateItem(machine.machineData.fuelId, 1).ItemBase.Name + ": <color=red>" + ceil + "/" + machine.machineData.MaxFuel + "</color>";
            }
            else
            {
                fuelText.text = ItemObject.CreateItem(machine.machineData.fuelId, 1).ItemBase.Name + ": " + ceil + "/" + machine.machineData.MaxFuel;
            }
            fuelTimeText.text = temp;
            // Fuel bar value is lastFuel_F minus lastFuel kept within 0 to 1, so 2.4 and 2 give
            // 0.4.
            fuelSlider.Value = Mathf.Clamp01(machine.lastFuel_F - machine.lastFuel);
            fuelIcon.sprite = UIUtils.GetSpriteByPath(ItemObject.CreateItem(machine.machineData.fuelId, 1).ItemBase.IconPath);
            fuelText.gameObject.SetActive(true);
            fuelIcon.transform.parent.gameObject.SetActive(true);
            addFuelBtnParent.SetActive(true);
        }

        var precent = machine.GetProgress(curItem.itemId);
        slider.Value = precent;

        if (resultItem != null)
        {
            // While working or complete, progress shows remaining time and done count. Example:
            // plug time 10, count 4, scale 1 gives 40; an extra of 1 for the same item halves it
            // to 20; at 0.25 progress and speed 1 the remaining time is 15 and the count reads
            // 1/4.
            if (Module<AutomataMgr>.Self.IsWorking(machine.machineId, curItem.itemId) || precent >= 1)
            {
                var spawn = curItem.m_plugTime * resultItem.count * machine.skillTimeScale;
                var extraNum = curItem.GetExtraItemNum();
                if (extraNum != null && curItem.itemId == extraNum.ItemBase.ID)
                {
                    spawn /= (1 + extraNum.Number);
                }
                var t = (1 - precent) * spawn / machine.GetSpeedBuffer();
                var time = GameUtils.MinuteConverTime((int)Mathf.Ceil(t));
                if (time.Length > 0)
                {
                    time += '\t';
                }
                progressText.text = time + (int)(precent * resultItem.count) + "/" + resultItem.count;
            }
        }
       
        // The start button's parent hides while this recipe is working or the machine's list has
        // no room for it.
        if (Module<AutomataMgr>.Self.IsWorking(machine.machineId, curItem.itemId) || Module<AutomataMgr>.Self.CheckListMax(machine.machineId, curItem.itemId) || curItem == null)
        {

            startAutomataBtnParent.SetActive(false);
        }
        else
        {
            startAutomataBtnParent.SetActive(true);
        }

        if (Module<CompoundManager>.Self.CheckMatEnough(curItem, OperateType.Compound))
        {
            if (machine.machineData.fuelId == 0 || machine.machineData.MaxFuel == 0)
            {
                startAutomataBtn.interactable = true;
            }
            else
            {
                if (machine.lastFuel_F > 0)
                {
                    startAutomataBtn.interactable = true;
                }
            }
        }

        // Adding fuel is only accepted when the bag holds the fuel item and the rounded fuel is
        // below capacity.
        if (Module<Player>.Self.bag.GetItemCount(machine.machineData.fuelId) > 0 && Mathf.CeilToInt(machine.lastFuel_F) < machine.machineData.MaxFuel)
        {
            addFuelBtn.interactable = true;
        }
        else
        {
            addFuelBtn.interactable = false;
        }

        // Records the working recipe in workingId for CancelResult; the replenish button shows
        // when materials suffice for another batch.
        if (Module<AutomataMgr>.Self.IsWorking(machine.machineId, curItem.itemId))
        {
            stopBtnParent.SetActive(true);
            workingId = curItem.itemId;

            if (Module<CompoundManager>.Self.CheckMatEnough(curItem, OperateType.Compound))
            {
                replenishBtnParent.SetActive(true);
            }
        }
        else
        {
            replenishBtnParent.SetActive(false);
            // The stop button stays visible while workingId still holds an earlier working recipe.
            if (workingId == -1)
            {
                stopBtnParent.SetActive(false);
            }
        }

        // Recipes with no plug time complete at once, so the progress slider is hidden for them.
        if (curItem.m_plugTime <= 0)
        {
            slider.gameObject.SetActive(false);
        }
        else
        {
            slider.gameObject.SetActive(true);
        }

        ShowAutomatingItems();
    }

    /// <summary>
    /// Hands the icon's selectable to the UguiSetFirstSelect component on this object.
    /// </summary>
    void SelectBg(GridIconWithNumAndName gridIcon)
    {
        GetComponent<UguiSetFirstSelect>().SetFirst(gridIcon.selectableBg);
    }

    /// <summary>
    /// Opens a number picker for fuel. The maximum is capacity minus rounded fuel, capped by the
    /// bag: capacity 10 and 6.3 fuel give 3, and with only 2 in the bag the maximum is 2, which is
    /// also the default.
    /// </summary>
    public void AddFuel()
    {
        Module<AudioModule>.Self.PlayEffect2D(68, false);
        if (Module<Player>.Self.bag.GetItemCount(machine.machineData.fuelId) == 0)
        {
            string name = ItemObject.CreateItem(machine.machineData.fuelId, 1).ItemBase.Name;
            string tips = string.Format(TextMgr.GetStr(100906), name);
            UIUtils.ShowTips(ETipType.LackOf, tips, 1.5f, true);
            return;
        }
        int itemCount = Module<Player>.Self.bag.GetItemCount(machine.machineData.fuelId);
        int curFuel = machine.machineData.MaxFuel - Mathf.CeilToInt(machine.lastFuel_F);
        curFuel = curFuel > itemCount ? itemCount : curFuel;
        // The current and first selections are saved and cleared so the picker can take focus,
        // then restored by its close callback.
        var lastSelect = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        var lastFirst = UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject;
        UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject = null;
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        UIUtils.ShowNumberSelectMinMax(machine.machineData.fuelId, 0, curFuel, curFuel, TextMgr.GetStr(201379), AddFuelResult, () =>
        {
            UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject = lastFirst;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(lastSelect);
        }, numberSelect, true, machine.minutesPerFuel);
        FreshInfo();
    }

    /// <summary>
    /// Takes the chosen fuel from the bag, gives it to the machine, clears the picker and redraws
    /// everything.
    /// </summary>
    void AddFuelResult(int fuel)
    {

        Module<Player>.Self.bag.RemoveItem(machine.machineData.fuelId, fuel);
        Module<AutomataMgr>.Self.AddFuelToMachine(machine.machineId, fuel);
        GameUtils.ClearChildren(numberSelect);
        FreshItem();
        FreshInfo();
        ShowAutomatingItems();
    }

    /// <summary>
    /// Checks materials, then fuel, then room before opening the batch picker. The fuel check
    /// applies only to fuel machines with a plug type other than 0 that have run out and have no
    /// working power machine.
    /// </summary>
    public void StartAutomata()
    {
        Module<AudioModule>.Self.PlayEffect2D(68, false);
        if (!Module<CompoundManager>.Self.CheckMatEnough(curItem, OperateType.Compound))
        {
            UIUtils.ShowTips(ETipType.LackOf, TextMgr.GetStr(100402));
            return;
        }
        if (machine.fuelId != 0 && machine.MaxFuel > 0 && machine.lastFuel_F <= 0 && machine.plugType != 0 && !machine.PowerMachineWorking)
        {
            UIUtils.ShowTips(ETipType.LackOf, TextMgr.GetStr(201377));
            return;
        }

        int num = Module<CompoundManager>.Self.GetCompoundCount(curItem, OperateType.Compound);
        int cnt = machine.GetItemCount(curItem.itemId);
        // Batch size is the craftable count capped by room left, the same rule SetItemData uses
        // for the icon number.
        num = num > machine.machineData.itemMaxCount - cnt ? machine.machineData.itemMaxCount - cnt : num;
        if (num <= 0 || Module<AutomataMgr>.Self.CheckListMax(machine.machineId, curItem.itemId))
        {
            UIUtils.ShowTips(ETipType.LackOf, TextMgr.GetStr(100500));
            return;
        }
        var spawnTime = GetTotalTime(curItem, machine);
        // Picker runs from 0 to num with default 1; the per-unit time is passed for display.
        UIUtils.ShowNumberSelectMinMax(curItem.itemId, 0, Mathf.Max(num, 0), 1, TextMgr.GetStr(100401), StartAutomataResult, () =>
        {
        }, numberSelect, true, (int)spawnTime, curItem.Name);
    }

    /// <summary>
    /// Zero picked is a no-op. Recipes with plug time are queued on the machine; recipes without
    /// are crafted straight into the bag with a reward popup.
    /// </summary>
    void StartAutomataResult(int num)
    {
        if (num == 0)
        {
            return;
        }
        // Materials are removed before queuing. If AddItemToMachine returns false afterwards, they
        // are put back.
        if (curItem.RequireItem1 != null)
        {
            Module<Player>.Self.bag.RemoveItem(curItem.RequireItem1.ItemBase.ID, curItem.RequireItem1.Number * num);
        }
        if (curItem.RequireItem2 != null)
        {
            Module<Player>.Self.bag.RemoveItem(curItem.RequireItem2.ItemBase.ID, curItem.RequireItem2.Number * num);
        }
        if (curItem.RequireItem3 != null)
        {
            Module<Player>.Self.bag.RemoveItem(curItem.RequireItem3.ItemBase.ID, curItem.RequireItem3.Number * num);
        }
        // An extra output counts toward the result only when it is the same item as the recipe;
        // then 3 batches with extra 1 give 6 items.
        var extraItem = curItem.GetExtraItemNum();
        var extraNum = 0;
        if (extraItem != null && curItem.itemId == extraItem.ItemBase.ID)
        {
            extraNum = extraItem.Number;
        }
        if (curItem.m_plugTime > 0)
        {
            var resultNum = num * (1 + extraNum);
            // Time per queued unit, divided by 1 + extra so the batch's total time is not
            // multiplied by the extra output.
            var spawnTime = (float)curItem.m_plugTime * machine.skillTimeScale;
            if (extraItem != null && curItem.itemId == extraItem.ItemBase.ID)
            {
                spawnTime /= (1 + extraItem.Number);
            }
            var temp = Module<AutomataMgr>.Self.AddItemToMachine(machine.machineId, curItem.itemId, resultNum, spawnTime);
            if (!temp)
            {
                if (curItem.RequireItem1 != null)
                {
                    Module<Player>.Self.bag.AddItem(curItem.RequireItem1.ItemBase.ID, curItem.RequireItem1.Number * num);
                }
                if (curItem.RequireItem2 != null)
                {
                    Module<Player>.Self.bag.AddItem(curItem.RequireItem2.ItemBase.ID, curItem.RequireItem2.Number * num);
                }
                if (curItem.RequireItem3 != null)
                {
                    Module<Player>.Self.bag.AddItem(curItem.RequireItem3.ItemBase.ID, curItem.RequireItem3.Number * num);
                }
                UIUtils.ShowTips(ETipType.LackOf,TextMgr.GetStr(100500));
                // Rebuilds the current page after the materials have been returned.
                ChangePage(curPageIndex);
                return;
            }
        }
        else
        {
            var resultNum = num * (1 + extraNum);
            Module<Player>.Self.bag.AddItem(curItem.itemId, resultNum);
            Module<AudioModule>.Self.PlayEffect2D(18, false);

			var title = TextMgr.GetStr(TextConst.SynthSucces);
			var desc = TextMgr.GetStr(TextConst.GetRewardList);
			var okText = TextMgr.GetStr(TextConst.Confirm);
			// With no extra item, or one that is the recipe item already counted in resultNum, one
			// reward entry shows; a different extra item is added separately, its number times the
			// batch count.
			if (extraItem == null || curItem.itemId == extraItem.ItemBase.ID)
            {
				MessageManager.Instance.Dispatch ("RewardUI", new object[]{ title, desc, okText, new int[] { curItem.itemId }, new int[] { resultNum } }, DispatchType.IMME, 2);
            }
            else
            {
				Module<Player>.Self.bag.AddItem(extraItem.ItemBase.ID, extraItem.Number * num);
				MessageManager.Instance.Dispatch ("RewardUI", new object[]{ title, desc, okText, new int[] { curItem.itemId, extraItem.ItemBase.ID}, new int[] { resultNum, extraItem.Number * num } }, DispatchType.IMME, 2);
            }
        }
        FreshItem();
        FreshInfo();
        ShowAutomatingItems();
    }

    /// <summary>
    /// Replenishing queues more of the working recipe through the same checks and picker as
    /// starting.
    /// </summary>
    public void Replenish()
    {
        StartAutomata();
    }

    /// <summary>
    /// Returns when nothing is queued; otherwise asks for confirmation, and only the confirm action
    /// runs CancelResult while the other does nothing.
    /// </summary>
    public void CancelAutomata()
    {
        if (machine.items == null || machine.items.Count <= 0)
        {
            return;
        }
        Module<AudioModule>.Self.PlayEffect2D(68, false);
        GameUtils.ClearChildren(numberSelect);
        Action call = () =>
        {
            CancelResult();
        };

        Action cal = () =>
        {
        };
        MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] { call, cal, null, null, TextMgr.GetStr(100496) }, DispatchType.IMME, 2);
        MessageManager.Instance.Dispatch("ChoiceTipsUIYesNo", null, DispatchType.IMME, 2);
    }

    /// <summary>
    /// Stops the machine, hands the finished units of workingId to the bag with a reward popup,
    /// clears finished entries, resets workingId and redraws, then updates the farm power grids.
    /// </summary>
    public void CancelResult()
    {
        if (workingId == -1)
        {
            return;
        }
        Module<AutomataMgr>.Self.CancelAutoma(machine.machineId);
        var count = Module<AutomataMgr>.Self.GetResultItemCount(machine.machineId, workingId, true);
        if (count > 0)
        {
            Module<Player>.Self.bag.AddItem(workingId, count, false);
			
			var title =TextMgr.GetStr(TextConst.SynthSucces);
			var desc =TextMgr.GetStr(TextConst.GetRewardList);
			var okText =TextMgr.GetStr(TextConst.Confirm);
			MessageManager.Instance.Dispatch("RewardUI", new object[] { title, desc, okText, new int[] { workingId }, new int[] { count } }, DispatchType.IMME, 2); 
        }
        machine.ClearFinished();
        workingId = -1;
        FreshItem();
        FreshInfo();
        ShowAutomatingItems();
        if (markIcon != null)
        {
            markIcon.SetActive(false);
        }
        Module<FarmModule>.Self.UpdatePowerGrids();
    }

    /// <summary>
    /// Collects recipes for items that running missions ask for, reading only each mission's last
    /// target and only when it is a GetItem target. Ids without a recipe are skipped, and an item
    /// asked for by two missions appears twice.
    /// </summary>
    public List<CompoundItem> GetMissionItemList()
    {
        List<CompoundItem> itemList = new List<CompoundItem>();
        List<Mission> missionList = Module<MissionManager>.Self.GetMissionRunning();
        foreach (Mission mission in missionList)
        {
            MissionTargetBase target = mission.MissionTargetList[mission.MissionTargetList.Count - 1];
            if (target.mType == MissionTargetType.GetItem)
            {
                MissionTargetGetItem targetItem = target as MissionTargetGetItem;
                for (int i = 0; i < targetItem.generalArgs.Count; i++)
                {
                    var id = targetItem.generalArgs[i].id;
                    var temp = Module<CompoundManager>.Self.GetitemById(id);
                    if (temp != null)
                    {
                        itemList.Add(temp);
                    }
                }
            }
        }
        return itemList;
    }

    /// <summary>
    /// Gathers recipes of five categories; ChangePage then keeps those whose CompoundType matches
    /// the page index.
    /// </summary>
    public List<CompoundItem> GetItemList()
    {
        List<CompoundItem> itemList = new List<CompoundItem>();
        itemList.AddRange(Module<CompoundManager>.Self.GetCompoundItems(EnumCompound.Equipment, false));
        itemList.AddRange(Module<CompoundManager>.Self.GetCompoundItems(EnumCompound.Food, false));
        itemList.AddRange(Module<CompoundManager>.Self.GetCompoundItems(EnumCompound.Parts, false));
        itemList.AddRange(Module<CompoundManager>.Self.GetCompoundItems(EnumCompound.Furniture, false));
        itemList.AddRange(Module<CompoundManager>.Self.GetCompoundItems(EnumCompound.Other, false));

        return itemList;
    }

    public void ShowFuel()
    {
    }
}
