/*
 * Runs a crafting screen that lists the compound recipes of one category, lets the player pick one
 * and a batch count, and turns bag materials into items. The serialized flag smithing picks
 * between two modes. Package mode lists unlocked recipes and crafts with Create. Smithing mode
 * also lists recipes reachable at level lvl, counts by click or by holding the mouse, and hands
 * material models and a game level to a mini game over MessageManager; the mini game's end message
 * triggers CreateEnd, and closing the reward dialog triggers RewardClose. The methods share
 * curItem, curCount, selectItemID and lastItem/lastCount, and FreshBtn re-derives the button
 * states after each change to them.
 */
using System.Collections.Generic;
using System.Linq;
using Cyrivan.PlayerOperateNs;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.CompoundSystem;
using Cyrivan.ItemSystem;
using Cyrivan.UISystemNs.UIBase;
using Cyrivan.UISystemNs.Grid;
using WhiteCat.Tween;
using Cyrivan;
using TMPro;
using Cyrivan.ItemDropNs;
using Cyrivan.ScenarioNs;
using Cyrivan.InputSolutionNs;
using Tweener = TweenerLib;
using Cyrivan.MessageSystem;

namespace Cyrivan.UISystemNs
{
	public class SynthesisUICtr : MonoBehaviour
	{
		[SerializeField]
		private bool smithing;
		[SerializeField]
		private WhiteCat.Tween.Tweener tweener;

		/// <summary>
		/// Set from the "CanSynthesis" pull in OnEnable; when false, FreshBtn keeps the create
		/// button disabled even if materials are enough.
		/// </summary>
		private bool canSynthesis = true;
		private SynthesisLevelEnum synthLevel = SynthesisLevelEnum.High;

		#region Type

		[Header("Type")]
		[SerializeField]
		private Image typeIcon;

		[SerializeField]
		private Text typeNumLearned;

		#endregion

		#region List

		[Header("List")]

		[SerializeField]
		private GridIconWithNumAndName itemPrefab;

		[SerializeField]
		private EnumCompound curType;

		private GridIconWithNumAndName curSelectGridIcon;

		[SerializeField]
		private Transform learnedTrans;

		[SerializeField]
		private ScrollRect learnedScroll;

		[SerializeField]
		private Transform unlearnTrans;

		[SerializeField]
		private ScrollRect unlearnScroll;

		[SerializeField]
		private SynthesisPropsInfoCtr infoCtr;

		// Select
		private CompoundItem curItem;

		// Button
		[SerializeField]
		private Button createBtn;

		[SerializeField]
		private Button unlockBtn;

		[SerializeField]
		private Text costText;

		[SerializeField]
		private UISlider slider;

		#endregion

		[SerializeField]
		private SynthesisResultCtr result;

		[SerializeField]
		private TextMeshProUGUI[] learnedCountText;


		[SerializeField]
		private Tweener.Tween learnedTween;

		[SerializeField]
		private Tweener.Tween unlearnedTitleTween;

		[SerializeField]
		private Tweener.Tween unleardTween;

		/// <summary>
		/// ChangePage returns early when asked for this index; only 0 and 1 drive the tweens.
		/// </summary>
		[SerializeField]
		private int curSelectIndex = 0;

		[SerializeField]
		private Material bscMat;

		//selectable
		List<Selectable> learnSelectable;
		List<Selectable> unlearnSelectable;

		[SerializeField]
		private UITabTween tab;

		[SerializeField]
		private int[] tabIndex;

		//升级
		[Header("Level")]
		[SerializeField]
		private TextMeshProUGUI lvText;

		[SerializeField]
		private Button upgradeBtn;

		[SerializeField]
		private TextMeshProUGUI staminaText;

		//count
		private bool canCount = false;
		/// <summary>
		/// Maximum craftable count of the icon in lastItem, as CompoundNum gave it when the list
		/// was built; Update clamps curCount to it.
		/// </summary>
		private int lastCount;
		private GridIconWithNumAndName lastItem;

		/// <summary>
		/// The same instance is passed to AddTimeStop in StartGame and RemoveTimeStop in
		/// EndGameHandler, so the removal matches the stop it added.
		/// </summary>
		private BoolTrue boolTure = new BoolTrue();

		/// <summary>
		/// Batch size, kept as a float so Update can add fractional per-frame steps; every use
		/// truncates it with (int), and it starts at 1.
		/// </summary>
		private float curCount = 1;

		/// <summary>
		/// Count units per second while a mouse button is held, before the hold-time boost in
		/// Update.
		/// </summary>
		private float countSpeed = 2;

		private float holdTime = 0;


		/// <summary>
		/// Smithing level, read from arg[0] of the "SythnessGame" pull; recipes with m_UnlockLv at
		/// or below it are listed, and UpGradeLV caps it at 3.
		/// </summary>
		private int lvl;

		/// <summary>
		/// BookID of the selected recipe; set to -1 when the category changes, so the next rebuild
		/// selects the first listed recipe.
		/// </summary>
		private int selectItemID;


		[SerializeField]
		private Button startGameBtn;

		[SerializeField]
		private CanvasGroup canvasGroup;


		void OnEnable()
		{
			if (smithing)
			{
				MessageManager.Instance.Subscribe("SythnessGameEnd", EndGameHandler);
				MessageManager.Instance.Subscribe("RewardUIClose", RewardClose);
				MessageManager.Instance.PullsMM("SythnessGame", (obj, arg) =>
				{
					if (obj)
					{
						lvl = (int)arg[0];
					}
				}, true);
				ShowStamina();
			}
			// Closes this screen when a scene load begins; OnDisable and OnDestroy remove the
			// handler.
			ModuleNs.Module<ScenarioModule>.Self.BeginLoadEventor += ChangeSceneWEvnt;
			MessageManager.Instance.PullsMM("CanSynthesis", (succes, data) =>
			{
				canSynthesis = succes;
				if (succes)
				{
					synthLevel = (SynthesisLevelEnum)data[0];
				}
			}, true);
			// Builds the list before FreshBtn, since FreshBtn reads the curItem that the rebuild
			// picks.
			ChangeTab(curType);
			FreshBtn();
			
			FreshLearnedCount();

			result.transform.GetChild(0).gameObject.SetActive(false);

			// The solution pushed here is popped again in OnDisable.
			if (smithing)
			{
				ModuleNs.Module<InputSolutionModule>.Self.Push(SolutionType.UIBase);
			}
			else
			{
				ModuleNs.Module<InputSolutionModule>.Self.Push(SolutionType.MainMenu);
			}
			MessageManager.Instance.Subscribe("UIBaseTab", ChangeTab);

			if (curSelectGridIcon != null)
			{
				var temp_select = GetComponent<UguiSetFirstSelect>();
				temp_select.SetFirst(curSelectGridIcon.selectableBg);
				temp_select.SelectFirst(false);
			}
		}

		/// <summary>
		/// Pops the UI state, which closes this screen when the scenario module starts loading a
		/// scene.
		/// </summary>
		void ChangeSceneWEvnt(ScenarioModule.Arg arg)
		{
			UIStateMgr.Instance.PopState(false);
		}

		void OnDisable()
		{
			if (ModuleNs.Module<InputSolutionModule>.Self != null)
			{
				ModuleNs.Module<InputSolutionModule>.Self.Pop();
			}
			// A screen kept hidden (UIStatePreload) closes nothing on a scene load.
			if (ModuleNs.Module<ScenarioModule>.Self != null)
			{
				ModuleNs.Module<ScenarioModule>.Self.BeginLoadEventor -= ChangeSceneWEvnt;
			}

			MessageManager.Instance.Unsubscribe("UIBaseTab", ChangeTab);
		}

		void OnDestroy()
		{
			if (ModuleNs.Module<ScenarioModule>.Self != null)
			{
				ModuleNs.Module<ScenarioModule>.Self.BeginLoadEventor -= ChangeSceneWEvnt;
			}

			if (smithing)
			{
				MessageManager.Instance.Unsubscribe("SythnessGameEnd", EndGameHandler);
				MessageManager.Instance.Unsubscribe("RewardUIClose", RewardClose);
			}
		}

		/// <summary>
		/// Counting runs only while canCount is set. Left button raises curCount and right button
		/// lowers it. For the first 2 s the rate is countSpeed, about 2 per second, so 1 becomes
		/// about 5 after 2 s. After that the rate is countSpeed × holdTime, so about 6 per second
		/// at 3 s.
		/// </summary>
		void Update()
		{
			if (canCount)
			{
				if (Input.GetMouseButton(0))
				{
					holdTime += Time.unscaledDeltaTime;
					if (holdTime > 2f)
					{
						curCount += Time.unscaledDeltaTime * countSpeed * holdTime;
					}
					else
					{
						curCount += Time.unscaledDeltaTime * countSpeed;
					}
				}
				else if (Input.GetMouseButton(1))
				{
					holdTime += Time.unscaledDeltaTime;
					if (holdTime > 2f)
					{
						curCount -= Time.unscaledDeltaTime * countSpeed * holdTime;
					}
					else
					{
						curCount -= Time.unscaledDeltaTime * countSpeed;
					}
				}

				// Releasing either button resets holdTime, so the next hold starts again at the
				// slow rate.
				if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
				{
					holdTime = 0;
				}

				// The label shows the truncated value, e.g. curCount 3.7 with lastCount 5 shows
				// "x3/5".
				curCount = Mathf.Clamp(curCount, 1, lastCount);
				if (lastItem != null)
				{
					lastItem.num.text = "x" + (int)curCount + "/" + lastCount;
				}

				// Input.anyKey includes mouse buttons, so buttons and stamina cost are refreshed
				// while the count can change.
				if (Input.anyKey)
				{
					FreshBtn();
					ShowStamina();
				}
			}
		}

		/// <summary>
		/// Fills up to five text slots with the number of unlocked recipes in categories 0–4; a
		/// missing or null slot is skipped.
		/// </summary>
		private void FreshLearnedCount()
		{
			for (int i = 0; i < 5; i++)
			{
				if (i < learnedCountText.Length && learnedCountText[i] != null)
				{
					CompoundItem[] compoundItems = ModuleNs.Module<CompoundManager>.Self.GetCompoundItems((EnumCompound)i);
					int num = 0;
					foreach (CompoundItem compoundItem in compoundItems)
					{
						if (compoundItem.Unlocked)
						{
							num++;
						}
					}

					learnedCountText[i].text = num.ToString();
				}
			}
		}


		/// <summary>
		/// Index 0 sets and plays the three tweens with false, and index 1 with true.
		/// </summary>
		public void ChangePage(int index)
		{
			if (index == curSelectIndex)
			{
				return;
			}

			curSelectIndex = index;

			switch (index)
			{
				case 0:
					learnedTween.SetBegin(false);
					unlearnedTitleTween.SetBegin(false);
					unleardTween.SetBegin(false);

					learnedTween.Play(false);
					unlearnedTitleTween.Play(false);
					unleardTween.Play(false);
					break;

				case 1:
					learnedTween.SetBegin(true);
					unlearnedTitleTween.SetBegin(true);
					unleardTween.SetBegin(true);
					learnedTween.Play(true);
					unlearnedTitleTween.Play(true);
					unleardTween.Play(true);
					break;
			}
		}

		/// <summary>
		/// Handler for "UIBaseTab": o[0] &gt; 0 steps right, and any other value steps left,
		/// wrapping over tab indexes 0–3 (right from 3 goes to 0, left from 0 goes to 3). The tab
		/// index is then mapped through tabIndex to a compound category.
		/// </summary>
		public void ChangeTab(object[] o)
		{
			bool b = (int)o[0] > 0;
			int index;
			if (b) //right
			{
				if (tab.CurIndex < 3)
				{
					index = tab.CurIndex + 1;
				}
				else
				{
					index = 0;
				}

				tab.ChangeTab(index);
				ChangeTab(tabIndex[index]);
			}

			if (!b)
			{
				if (tab.CurIndex > 0)
				{
					index = tab.CurIndex - 1;
				}
				else
				{
					index = 3;
				}

				tab.ChangeTab(index);
				ChangeTab(tabIndex[index]);
			}
		}

		/// <summary>
		/// Integer overload for UI event bindings; casts straight to EnumCompound.
		/// </summary>
		public void ChangeTab(int type)
		{
			ChangeTab((EnumCompound)type);
		}

		/// <summary>
		/// Rebuilds the whole list: fresh selectable lists, both containers emptied, then the
		/// mode's menu. Smithing mode sends materials after ShowSmithingMenu so that SmithingReady
		/// sees the curItem the menu picked.
		/// </summary>
		[ExposeMethod]
		void ChangeTab(EnumCompound type)
		{
			learnSelectable = new List<Selectable>();
			unlearnSelectable = new List<Selectable>();

			if (type != curType)
			{
				selectItemID = -1;
			}

			curType = type;
			learnedTrans.gameObject.ClearChildren();
			unlearnTrans.gameObject.ClearChildren();

			if (smithing)
			{
				FreshLv();
				ShowSmithingMenu();
				SmithingReady(curItem);
			}
			else
			{
				ShowPackageMenu();
			}
		}


		/// <summary>
		/// Creates an icon only for unlocked recipes. Selection goes to the recipe whose BookID
		/// equals selectItemID, or else to the first listed one. Because a later match overwrites
		/// curItem, a remembered recipe in third place wins over the first icon.
		/// </summary>
		public void ShowPackageMenu()
		{
			CompoundItem[] items = ModuleNs.Module<CompoundManager>.Self.GetCompoundItems(curType, true);

			int num = 0;
			Transform parent = learnedTrans;
			ScrollRect sr = learnedScroll;
			if (sr.verticalScrollbar != null)
			{
				sr.verticalScrollbar.value = 1;
			}

			GridIconWithNumAndName first = null;
			curItem = null;
			foreach (var item in items)
			{
				if (!item.Unlocked)
				{
					continue;
				}

				var temp0 = item;
				var temp = GameUtils.AddChild(parent.gameObject, itemPrefab.gameObject).GetComponent<GridIconWithNumAndName>();
				// Binds each icon's auto-scroll to its container and viewport so keyboard or pad
				// selection scrolls it into view.
				temp.GetComponent<AutoScrollToSelect>().content = parent.GetComponent<RectTransform>();
				temp.GetComponent<AutoScrollToSelect>().viewPos = sr.GetComponent<RectTransform>();
				if (item.Unlocked) //Learned
				{
					parent = learnedTrans;
					sr = learnedScroll;
					num++;
					if (temp0.BookID == selectItemID)
					{
						curItem = temp0;
						first = temp;
						FreshBtn();
					}
					else if (num == 1)
					{
						curItem = temp0;
						first = temp;
						FreshBtn();
					}
				}
				else
				{
					parent = unlearnTrans;
					sr = unlearnScroll;
				}

				if (item.Unlocked)
				{
					learnSelectable.Add(temp.selectableBg);
				}
				else
				{
					unlearnSelectable.Add(temp.selectableBg);
				}

				ItemCommon itemCommon = ItemObject.CreateItem(item.itemId, 1).ItemBase;
				temp.clickIcon.sprite = UIUtils.GetSpriteByPath(itemCommon.IconPath);
				temp.targetName.text = itemCommon.Name;
				// A count of zero hides the number and puts bscMat on the icon.
				var count = CompoundNum(temp0);
				// The first click handler moves the highlight and remembers the BookID; the second
				// one, added below, sets curItem and refreshes.
				temp.onClick += o => { SelectBg(temp); selectItemID = temp0.BookID; };

				if (count <= 0)
				{
					temp.num.gameObject.SetActive(false);
					temp.clickIcon.material = bscMat;
				}
				else
				{
					temp.num.text = "x" + count;
				}

				temp.onClick += o =>
				{
					curItem = temp0;
					if (smithing)
					{
						SmithingReady(curItem);
					}

					FreshBtn();
				};
			}

			// An empty category clears the selection so the info panel and buttons reset.
			if (items.Length <= 0 || items[0] == null)
			{
				curItem = null;
				FreshBtn();
			}

			// Shown as listed count over every recipe of the category, locked ones included.
			typeNumLearned.text = num + "/" + items.Length;
			UGUI_Navi_Generate.GenerateNavi(learnSelectable, 1);
			UGUI_Navi_Generate.GenerateNavi(unlearnSelectable, 1);
			var temp_select = GetComponent<UguiSetFirstSelect>();
			if (first != null)
			{
				temp_select.SetFirst(first.selectableBg);
				temp_select.SelectFirst(false);
				SelectBg(first);
			}
			else
			{
				curItem = null;
			}

			FreshBtn();
		}

		/// <summary>
		/// Lists recipes whose m_plugInType is None and which are unlocked or need a level at or
		/// below lvl. lastItem is cleared because its icon was destroyed by ChangeTab.
		/// </summary>
		public void ShowSmithingMenu()
		{
			lastItem = null;
			CompoundItem[] items = ModuleNs.Module<CompoundManager>.Self.GetCompoundItems(curType, true);
			int count = 0;
			Transform parent = learnedTrans;
			ScrollRect sr = learnedScroll;
			if (sr.verticalScrollbar != null)
			{
				sr.verticalScrollbar.value = 1;
			}

			curItem = null;
			GridIconWithNumAndName first = null;
			for (int i = 0; i < items.Length; i++)
			{
				int index = i;
				var item = items[i];
				var temp0 = item;
				if (temp0.m_plugInType != EnumRepairEquipType.None)
				{
					continue;
				}

				if (item.Unlocked || item.m_UnlockLv <= lvl)
				{
					count++;
					{
						var temp =
							GameUtils.AddChild(parent.gameObject, itemPrefab.gameObject).GetComponent<GridIconWithNumAndName>();
						temp.GetComponent<AutoScrollToSelect>().content = parent.GetComponent<RectTransform>();
						temp.GetComponent<AutoScrollToSelect>().viewPos = sr.GetComponent<RectTransform>();

						learnSelectable.Add(temp.selectableBg);
						if (temp0.BookID == selectItemID)
						{
							curItem = temp0;
							first = temp;
							FreshBtn();
						}
						else if (count == 1)
						{
							first = temp;
							curItem = temp0;
							FreshBtn();
						}

						ItemCommon itemCommon = ItemObject.CreateItem(item.itemId, 1).ItemBase;
						temp.clickIcon.sprite = UIUtils.GetSpriteByPath(itemCommon.IconPath);
						temp.targetName.text = itemCommon.Name;

						var num = CompoundNum(temp0);
						// Hold counting is allowed only while the pointer is over the recipe
						// already selected; entering any other icon or leaving turns it off.
						temp.onPointerEnter += (o, b) =>
						{
							Debug.Log("enter===>>>" + b + "\t" + index);
							if (b && selectItemID == temp0.BookID)
							{
								canCount = true;
							}
							else
							{
								canCount = false;
							}
						};
						// Left click adds one and right click removes one through FreshItem. num
						// is captured at build time, so the maximum updates only on the next
						// rebuild.
						temp.onClick += o =>
						{
							FreshItem(1, num, temp0, temp);
						};

						temp.onRightClick += O =>
						{
							FreshItem(-1, num, temp0, temp);
						};
						if (num <= 0)
						{
							temp.num.gameObject.SetActive(false);
							temp.clickIcon.material = bscMat;
						}
						else
						{
							// Shows the shared count clamped to this recipe's maximum, e.g.
							// curCount 7 with num 4 shows "x4/4".
							temp.num.text = "x" + (int)Mathf.Clamp(curCount, 1, num) + "/" + num;
						}
					}
					
					
				}
			}

			if (items.Length <= 0 || items[0] == null)
			{
				curItem = null;
				FreshBtn();
			}
			typeNumLearned.text = count + "/" + items.Length;
			UGUI_Navi_Generate.GenerateNavi(learnSelectable, 1);
			UGUI_Navi_Generate.GenerateNavi(unlearnSelectable, 1);
			var temp_select = GetComponent<UguiSetFirstSelect>();
			if (first != null)
			{
				temp_select.SetFirst(first.selectableBg);
				temp_select.SelectFirst(false);
				SelectBg(first);
			}
			else
			{
				curItem = null;
			}

			FreshBtn();
		}

		/// <summary>
		/// Clicking a different icon resets the previous icon's label to "x1/max" and curCount to
		/// 1. Clicking the same recipe again adds add and clamps to count, e.g. count 5 at 5 plus 1
		/// stays 5. It also turns on hold counting.
		/// </summary>
		private void FreshItem(int add, int count, CompoundItem d, GridIconWithNumAndName temp)
		{
			canCount = true;
			SelectBg(temp);
			if (lastItem != null && lastItem != temp)
			{
				lastItem.num.text = "x1/" + lastCount;
			}

			lastCount = count;
			lastItem = temp;
			if (selectItemID == d.BookID)
			{
				curCount += add;
			}
			else
			{
				curCount = 1;
			}

			selectItemID = d.BookID;
			curCount = Mathf.Clamp(curCount, 1, count);
			temp.num.text = "x" + (int)curCount + "/" + count;

			curItem = d;
			if (smithing)
			{
				SmithingReady(curItem);
			}

			FreshBtn();
			ShowStamina();
		}

		/// <summary>
		/// Turns off the old highlight before turning on the new one, so only one icon stays
		/// highlighted.
		/// </summary>
		void SelectBg(GridIconWithNumAndName gridIcon)
		{
			if (curSelectGridIcon != null)
			{
				curSelectGridIcon.SelectBg(false);
			}

			curSelectGridIcon = gridIcon;
			curSelectGridIcon.SelectBg(true);
		}

		void SwitchLearn(bool learn)
		{
		}


		/// <summary>
		/// infoCtr receives curItem before the null check, so the info panel follows even an empty
		/// selection. A locked recipe above lvl offers unlocking by money and hides create. A
		/// recipe with materials for (int)curCount enables start and, if canSynthesis holds,
		/// create. Otherwise create and start are disabled.
		/// </summary>
		void FreshBtn()
		{
			infoCtr.SetProps(curItem);
			if (curItem == null)
			{
				return;
			}

			if (!curItem.Unlocked && curItem.m_UnlockLv > lvl)
			{
				if (ModuleNs.Module<Player>.Self.bag.Money >= curItem.UnlockCost)
				{
					unlockBtn.interactable = true;
					if (startGameBtn != null)
					{
						startGameBtn.interactable = false;
					}
				}
				else
				{
					if (startGameBtn != null)
					{
						startGameBtn.interactable = false;
					}

					unlockBtn.interactable = false;
				}


				createBtn.gameObject.SetActive(false);
				costText.text = curItem.UnlockCost.ToString();
			}
			else if (ModuleNs.Module<CompoundManager>.Self.CheckMatEnough(curItem, OperateType.Compound, (int)curCount))
			{
				if (startGameBtn != null)
				{
					startGameBtn.interactable = true;
				}

				if (canSynthesis)
				{
					createBtn.interactable = true;
					createBtn.GetComponentInChildren<Text>().text = TextMgr.GetStr(100081);
				}
				else
				{
					createBtn.interactable = false;
					createBtn.GetComponentInChildren<Text>().text = TextMgr.GetStr(100403);
				}
			}
			else
			{
				createBtn.interactable = false;
				createBtn.GetComponentInChildren<Text>().text = TextMgr.GetStr(100402);
				if (startGameBtn != null)
				{
					startGameBtn.interactable = false;
				}
			}
		}

		/// <summary>
		/// Takes the minimum over the required items of the bag count divided by the amount needed,
		/// using integer division. For example, 7 of A needing 2 gives 3, and 10 of B needing 5
		/// gives 2, so the result is 2. Requirements with Number 0 are skipped. Smithing also caps
		/// the result by MaxTimeOf, and with no limit at all it returns 0.
		/// </summary>
		public int CompoundNum(CompoundItem data)
		{
			int num = int.MaxValue;
			ItemBag bag = ModuleNs.Module<Player>.Self.bag;
			if (data.RequireItem1 != null && data.RequireItem1.Number != 0)
			{
				num = Mathf.Min(num, bag.GetItemCount(data.RequireItem1.ItemBase.ID) / data.RequireItem1.Number);
			}

			if (data.RequireItem2 != null && data.RequireItem2.Number != 0)
			{
				num = Mathf.Min(num, bag.GetItemCount(data.RequireItem2.ItemBase.ID) / data.RequireItem2.Number);
			}

			if (data.RequireItem3 != null && data.RequireItem3.Number != 0)
			{
				num = Mathf.Min(num, bag.GetItemCount(data.RequireItem3.ItemBase.ID) / data.RequireItem3.Number);
			}

			if (smithing)
			{
				num = Mathf.Min(num, ModuleNs.Module<PlayerOperateModule>.Self.MaxTimeOf(OperateType.Compound));
			}

			num = num == int.MaxValue ? 0 : num;
			return num;
		}


		/// <summary>
		/// Crafts at once as a success with the top score of 100.
		/// </summary>
		public void Create()
		{
			Debug.Log("点击合成");
			CreateEnd(true, 100);
		}

		/// <summary>
		/// Hides create and animates the slider through TweenFloatValue; when it finishes it shows
		/// create again and calls Create.
		/// </summary>
		public void PrograssBarAnim()
		{
			createBtn.gameObject.SetActive(false);
			slider.Value = 0;
			Tweener.TweenFloatValue tf = Tweener.TweenFloatValue.Begin(slider.gameObject, 1, 0, 1f,
				o => { slider.Value = o; }, false);
			tf.onFinished = o =>
			{
				slider.gameObject.SetActive(false);
				createBtn.gameObject.SetActive(true);
				Create();
			};
		}

		/// <summary>
		/// Calls CompoundObject(score) once per unit of (int)curCount and adds every result to the
		/// bag. Totals are summed per item ID in parallel lists, e.g. 3 runs of 2 X each give id
		/// [X] and count [6]. If nothing was produced, it shows a failure reward with one-element
		/// zero arrays and returns before "SythnessResult" and GainExp.
		/// </summary>
		[ExposeMethod]
		void CreateEnd(bool succes, int score)
		{
			int num = (int)curCount;

			List<int> id = new List<int>();
			List<int> count = new List<int>();
			for (int i = 0; i < num; i++)
			{
				ItemObject[] item = curItem.CompoundObject(score);
				foreach (ItemObject itemObject in item)
				{
					ModuleNs.Module<Player>.Self.bag.AddItem(itemObject);
				}

				foreach (ItemObject item2 in item)
				{
					Debug.Log("===>>>" + item2.ItemBase.Name + "\t" + item2.Number);
					if (id.Contains(item2.ItemBase.ID))
					{
						count[id.IndexOf(item2.ItemBase.ID)] += item2.Number;
					}
					else
					{
						id.Add(item2.ItemBase.ID);
						count.Add(item2.Number);
					}
				}
			}

			if (id.Count <= 0)
			{
				MessageManager.Instance.Dispatch("RewardUI",
					new object[]
					{
						TextConst.SynthFailed, TextConst.GetRewardList, TextConst.Confirm, new int[1], new int[1]
					}, DispatchType.IMME, 2f);
				return;
			}

			infoCtr.SetProps(curItem);
			FreshBtn();

			MessageManager.Instance.Dispatch("SythnessResult", new object[] {succes, curItem.itemId}, DispatchType.IMME, 2f);
			if (succes)
			{
				MessageManager.Instance.Dispatch("RewardUI",
					new object[]
					{
						TextConst.SynthSucces, TextConst.GetRewardList, TextConst.Confirm, id.ToArray(), count.ToArray()
					}, DispatchType.IMME, 2f);
			}
			else
			{
				MessageManager.Instance.Dispatch("RewardUI",
					new object[]
					{
						TextConst.SynthFailed, TextConst.GetRewardList, TextConst.Confirm, id.ToArray(), count.ToArray()
					}, DispatchType.IMME, 2f);
			}

			// Experience is gained once per call, whatever the batch size.
			ModuleNs.Module<PlayerOperateModule>.Self.GainExp(OperateType.Compound);
		}

		/// <summary>
		/// Checks money again, then rebuilds the category so the recipe moves into the listed set.
		/// </summary>
		public void UnLock()
		{
			if (ModuleNs.Module<Player>.Self.bag.Money >= curItem.UnlockCost)
			{
				curItem.Unlock();
				ChangeTab(curType);
			}
		}

		/// <summary>
		/// Creates a model for each required item present and sends all three slots, with null for
		/// each absent one, in a single "SynthesisMat" message.
		/// </summary>
		void SmithingReady(CompoundItem item)
		{
			if (curItem == null)
			{
				return;
			}

			GameObject mate1 = null;
			GameObject mate2 = null;
			GameObject mate3 = null;
			if (item.RequireItem1 != null)
			{
				mate1 = ModuleNs.Module<ItemDropManager>.Self.CreateItemModel(item.RequireItem1.ItemBase.ID);
			}

			if (item.RequireItem2 != null)
			{
				mate2 = ModuleNs.Module<ItemDropManager>.Self.CreateItemModel(item.RequireItem2.ItemBase.ID);
			}

			if (item.RequireItem3 != null)
			{
				mate3 = ModuleNs.Module<ItemDropManager>.Self.CreateItemModel(item.RequireItem3.ItemBase.ID);
			}

			MessageManager.Instance.Dispatch("SynthesisMat", new object[] {mate1, mate2, mate3}, DispatchType.IMME, 2f);
		}

		//实操
		public void StartGame()
		{
			Debug.Log("StartGame curCount\t" + curCount);
			ShowStamina();
			if (curItem == null || !ModuleNs.Module<CompoundManager>.Self.CheckMatEnough(curItem, OperateType.Compound, (int)curCount))
			{
				return;
			}

			ModuleNs.Module<TimeManager>.Self.AddTimeStop(boolTure);
			startGameBtn.gameObject.SetActive(false);
			tweener.enabled = true;
			MessageManager.Instance.Dispatch("SythnessGameStart", new object[] {curItem.GameLevel}, DispatchType.IMME, 2f);
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
		}

		/// <summary>
		/// Expects objs[0] as a float score and objs[1] as a bool. The score is scaled by 100 and
		/// capped at 100, so 0.85 gives 85 and 1.3 gives 100.
		/// </summary>
		public void EndGameHandler(object[] objs)
		{
			ModuleNs.Module<TimeManager>.Self.RemoveTimeStop(boolTure);

			Debug.Log("EndGame curCount\t" + curCount);
			float score = (float)objs[0];
			bool succes = (bool)objs[1];
			CreateEnd(succes, (int)Mathf.Min(score * 100, 100f));

			ModuleNs.Module<InputSolutionModule>.Self.Pop();
		}

		/// <summary>
		/// Stamina is taken for the whole batch (int)curCount. If too little stamina is left
		/// afterwards, the screen closes with a tip. Then curCount goes back to 1 and the list,
		/// level and materials are refreshed.
		/// </summary>
		void RewardClose(object[] objs)
		{
			Debug.Log("RewardClose");
			tweener.enabled = true;
			canvasGroup.interactable = true;
			canvasGroup.blocksRaycasts = true;
			//消费体力
			ModuleNs.Module<PlayerOperateModule>.Self.ConsumeStamina(OperateType.Compound, (int)curCount);
			if (!ModuleNs.Module<PlayerOperateModule>.Self.HaveEnoughStamina(OperateType.Compound))
			{
				UIStateMgr.Instance.PopState(false);
				string str = TextMgr.GetStr(201385);
				UIUtils.ShowTips(0, str, 2f, false, null);
			}

			curCount = 1;
			ChangeTab(curType);
			FreshBtn();
			FreshLv();
			ShowStamina();
			SmithingReady(curItem);
		}

		/// <summary>
		/// Disables upgrading at level 3 and passes lvl on to AutomataMgr.SynthesisLevel.
		/// </summary>
		void FreshLv()
		{
			lvText.text = "Level:\t" + lvl;
			if (lvl >= 3)
			{
				upgradeBtn.interactable = false;
			}
			else
			{
				upgradeBtn.interactable = true;
			}
			ModuleNs.Module<AutomataMgr>.Self.SynthesisLevel = lvl;
		}

		/// <summary>
		/// Raises lvl by one up to 3, then rebuilds so recipes unlocked by the new level appear.
		/// </summary>
		public void UpGradeLV()
		{
			if (lvl < 3)
			{
				lvl += 1;
			}

			FreshLv();
			ChangeTab(curType);
			FreshBtn();
		}

		void ShowItemMats()
		{
		}
		/// <summary>
		/// Shows current stamina and the batch cost in green. The count is truncated before
		/// multiplying, e.g. curCount 3.6 with cost 5 gives 3 × 5 = 15.
		/// </summary>
		void ShowStamina()
		{
			float cost = ModuleNs.Module<PlayerOperateModule>.Self.GetStaminaValue(OperateType.Compound);
			staminaText.text = TextMgr.GetStr(100308) + (int)ModuleNs.Module<Player>.Self.Stamina + " <color=green>" + (int)System.Math.Max(curCount, 1) * cost + "</color>";
		}
	}
}
