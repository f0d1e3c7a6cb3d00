/*
 * Draws world-anchored HUD elements over actors: pooled blood bars for nearby indicators, floating
 * damage numbers, speech bubbles, key-hint tooltips and a boss HP bar. Start creates the object
 * pools and hooks indicator removal, HP changes, message-bus bubble and toggle messages, game-flag
 * and battle events. FocusLateUpdate is called from outside and does nothing until Start has run.
 * Each call then runs FreshPosition, FreshBubble and FreshBossInfo in that order. itemList holds
 * one MarkItemUI per tracked indicator, and each pooled part goes back to its ObjPool when it is
 * released. Most visibility checks use the same test: within a distance of the camera source, and
 * not behind a point two units in front of the camera.
 */
using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.BattleNs;
using Cyrivan.FactionNs;
using Cyrivan.GameFlagNs;
using Cyrivan.IndicatorNs;
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Tweener = TweenerLib;

namespace Cyrivan.UISystemNs
{
	public class FocusUICtr : MonoBehaviour
	{
		#region Editor
		public GameObject icoPrefab;
		public GameObject textPrefab;
		public GameObject bloodPrefab;
		public GameObject levelPrefab;
		public GameObject farmInfoPrefab;
		public GameObject farmNearlyDeadPrefab;
		[SerializeField]
		private Transform indicatorParent;

		[SerializeField]
		private GameObject tooltipsParent;
		/// <summary>
		/// One key-hint row per tooltip reported by IndicatorMgr; SetToolTips grows or shrinks it
		/// to match GetTooltipCount.
		/// </summary>
		private List<UIBase.KeyHint.UIKeyHintSingle> tooltipsList;

		[SerializeField]
		private GameObject tooltipsPrefab;

		public GameObject bubblePrefab;
		/// <summary>
		/// Maximum distance from the camera source for damage numbers, tooltips and indicator
		/// parts; FreshPosition also compares it against the player's position for blood bars.
		/// </summary>
		public float distance = 30f;
		public float farmInfoDistance = 30f;
		[Range(0,100)]
		public float bubbleDistance = 5f;
		public Vector2 offsetiCO;
		public Vector2 offsetLabel;
		public Vector2 offsetBlood;
		public Vector2 offsetLevel;
		public Vector2 offsetToolTips;
		public Vector2 offsetHudHurt;
		public Vector2 offsetBubble;
		/// <summary>
		/// Each damage-number object needs a TweenLocalPosition and a child Text carrying
		/// TweenAlpha and TweenLocalPosition, because ShowHudHurt and Clear fetch them without null
		/// checks.
		/// </summary>
		public List<Sprite> iCOList;
		public List<GameObject> hudList;
		public List<GameObject> hudPlayerList;
		public List<GameObject> hudCritList;
		/// <summary>
		/// Player transform, refreshed at the start of every FreshPosition.
		/// </summary>
		private Transform target;
		private Transform cameraMain;

		[SerializeField]
		private FocusBigBloodBarUI	bigHpBarInfo;
		[SerializeField]
		private GameObject			bubblePanelNormal;
		[SerializeField]
		private GameObject			bubblePanelSpecial;

		public GameObject pool;
		[SerializeField]
		private Sprite bloodHuman;
		[SerializeField]
		private Sprite bloodTree;
		#endregion

		public float hitNumTweenTime = 1;
		/// <summary>
		/// Rotating index into the hit-number list for the faction branch of ShowHudHurt; it stays
		/// within 6..12.
		/// </summary>
		private int playerHudNum = 6;

		//Data
		private List<MarkItemUI> itemList = null;
		/// <summary>
		/// Assigned lazily in FreshPosition, which also subscribes Idmngr_eventor at that moment.
		/// </summary>
		private IndicatorMgr idmngr;
		private ObjPool iconStack;
		private ObjPool labelStack;
		private ObjPool bloodStack;
		private ObjPool levelStack;
		private ObjPool farmInfoStack;
		private ObjPool farmNearlyDeadStack;
		private string curFarmName = null;
		[SerializeField]
		Sprite[] farmWaterInfo;
		/// <summary>
		/// Rotating index for the other branch of ShowHudHurt; it stays within 0..5.
		/// </summary>
		private int curHudNum = 0;
		private bool showBossInfo = false;
		/// <summary>
		/// Boss indicator currently on the big bar; FreshPosition gives it no small blood bar.
		/// </summary>
		private IIndicator curIndicator = null;
		[SerializeField]
		private List<BubbleIcon> bubbleList;
		#region Function
		/// <summary>
		/// Per-indicator slots; a null trans* field means no pooled object of that kind is held.
		/// </summary>
		public class MarkItemUI
		{
			public Transform transICO { get; set; }
			public Transform transLabel { get; set; }
			public Transform transBlood { get; set; }
			public Transform transLevel { get; set; }

			public IIndicator indicator { get; set; }
			public Image iCO { get; set; }
			public TextMeshProUGUI label { get; set; }
			public UISlider blood { get; set; }
			public IconLevel level { get; set; }
			/// <summary>
			/// Last level written to IconLevel, so an unchanged level is not rewritten.
			/// </summary>
			public int lv { get; set; }
		}

		[System.Serializable]
		public class BubbleIcon
		{
			public IndicatorNs.IIndicator			actor;
			public int								actorId;
			public Transform						bubble;
			public int								level;//优先级 大的会删除小的
			public Text								label;
			public int								type;
		}
		private UnityEngine.Camera uiCam
		{
			get { return UnityEngine.Camera.main; }
		}
		/// <summary>
		/// Guards FocusLateUpdate so it does nothing before the pools and cameraMain exist.
		/// </summary>
		private bool started = false;


		#region MonoBehaviour
		void Start()
		{
			started = true;
			tooltipsList = new List<UIBase.KeyHint.UIKeyHintSingle>();
			playerHudNum = 6;

			// Every pool is built from its prefab under the shared pool object, with the same
			// arguments.
			iconStack = new ObjPool();
			iconStack.InitWitchPrefab(icoPrefab, pool, 10, 5);

			labelStack = new ObjPool();
			labelStack.InitWitchPrefab(textPrefab, pool, 10, 5);

			bloodStack = new ObjPool();
			bloodStack.InitWitchPrefab(bloodPrefab, pool, 10, 5);

			levelStack = new ObjPool();
			levelStack.InitWitchPrefab(levelPrefab, pool, 10, 5);
			farmInfoStack = new ObjPool();
			farmInfoStack.InitWitchPrefab(farmInfoPrefab, pool, 10, 5);

			farmNearlyDeadStack = new ObjPool();
			farmNearlyDeadStack.InitWitchPrefab(farmNearlyDeadPrefab, pool, 10, 5);
			
			// Cached once; all later visibility tests use this transform's forward and position.
			cameraMain = CameraSystemNs.CameraManager.Instance.SourceTransform;

			if (null == itemList)
				itemList = new List<MarkItemUI>();

			// When an indicator is removed, all of its pooled parts are released and its entry is
			// dropped.
			Module<IndicatorMgr>.Self.eventor += (arg) =>
			{
				if (!arg.isAdd)
				{
					RemoveID(arg.indicator);
				}
			};
			
			// The player's own damage uses the player list; other actors use the normal or crit
			// list. ShowHudHurt ignores non-negative changes.
			Actor.staticHpChangeEvent += (arg) =>
			{
				if (arg.actor == Module<Player>.Self.actor)
				{	
					ShowHudHurt((int)arg.hpChange,arg.pos, arg.dir, arg.actor.factionId , HudType.PlayerHurt);
				}
				else
				{
					if(!arg.critical)
						ShowHudHurt((int)arg.hpChange,arg.pos, arg.dir, arg.actor.factionId, HudType.NormalHurt);
					else
						ShowHudHurt((int)arg.hpChange,arg.pos, arg.dir, arg.actor.factionId, HudType.CritHurt);
				}
			};

			//气泡事件监听
			var msgMgr = MessageSystem.MessageManager.Instance;
			// Payload is actor, text, delay, then an optional type and level; the array length
			// picks the call. The casts unbox, so o[2] must be a boxed float and o[3], o[4] boxed
			// ints.
			msgMgr.Subscribe("AddBubble", (o) =>
				{
				if (o.Length > 4)
				{
					AddBubble(o[0] as Actor, o[1] as string, (float)o[2], (int)o[3], (int)o[4]);
				}
				else if (o.Length > 3)
				{
					AddBubble(o[0] as Actor, o[1] as string, (float)o[2], (int)o[3]);
				}
				else
				{
					AddBubble(o[0] as Actor, o[1] as string, (float)o[2]);
				}
			});
			msgMgr.Subscribe("RemoveBubble", RemoveBubble);
			msgMgr.Subscribe("RemoveAllBubble", RemoveAllbubble);


			Singleton<GameFlag>.Instance.Eventor += (arg) => 
				{
					if (!Singleton<GameFlag>.Instance.Gaming)
					{
						HideAllText();
					}
					else
					{
						ShowAllText();
					}
				};
			Singleton<BattleMgr>.Instance.Eventor += ShowBossUI;

			// Payload must hold three boxed bools: icon, normal bubble, special bubble.
			msgMgr.Subscribe("FocusUIToggle",o => 
			{
				FocusUIToggle ((bool)o[0],(bool)o[1],(bool)o[2]);
			});
		}

		/// <summary>
		/// Clears the big HP bar on removal, alongside the handler added in Start, which releases
		/// the pooled parts.
		/// </summary>
		void Idmngr_eventor(IndicatorMgr.Arg arg)
		{
			if(!arg.isAdd)
			{
				bigHpBarInfo.RemoveBigHpBar(arg.indicator);
			}
		}

		/// <summary>
		/// Hides every damage-number object in all three lists. This cuts off running tweens
		/// visually without resetting them.
		/// </summary>
		public void Clear()
		{
		    foreach (var item in hudList)
		    {
		        var twPosition = item.GetComponent<Tweener.TweenLocalPosition>();
                twPosition.gameObject.SetActive(false);
		    }
            
            foreach (var item in hudCritList)
            {
                var twPosition = item.GetComponent<Tweener.TweenLocalPosition>();
                twPosition.gameObject.SetActive(false);
            }
            
            foreach (var item in hudPlayerList)
            {
                var twPosition = item.GetComponent<Tweener.TweenLocalPosition>();
                twPosition.gameObject.SetActive(false);
            }
		}

		/// <summary>
		/// The icon flag switches this controller's own GameObject; the two bubble panels are
		/// switched independently.
		/// </summary>
		void FocusUIToggle(bool icon, bool normalBubble, bool specialBubble)
		{
			gameObject.SetActive(icon);
			bubblePanelNormal.SetActive(normalBubble);
			bubblePanelSpecial.SetActive(specialBubble);
		}


		/// <summary>
		/// Leaving battle clears the big bar at once. Entering only sets the flag, and
		/// FreshBossInfo picks the boss on a later frame.
		/// </summary>
		void ShowBossUI(BattleNs.EventArg arg)
		{
			showBossInfo = arg.enter;
			if(!showBossInfo)
			{
				bigHpBarInfo.SetBossUI(null);
			}
		}

		private enum HudType
		{
			NormalHurt,
			PlayerHurt,
			CritHurt
		}

		/// <summary>
		/// Shows nothing when the hit is beyond distance, behind the camera, or during a cutscene.
		/// Otherwise it takes the next object from a fixed list, places it at the hit, and animates
		/// it: the container drops and the text flies along the hit direction while fading.
		/// </summary>
		void ShowHudHurt(int hpChange, Vector3 pos, Vector3 dir, int factionId, HudType type)
		{		
			
			// Negative when pos lies behind a point two units ahead of the camera, so very close
			// hits count as behind.
			float dot = Vector3.Dot(cameraMain.forward, (pos - (cameraMain.position + cameraMain.forward * 2)).normalized);
			
			if(Vector3.Distance(pos, CameraSystemNs.CameraManager.Instance.SourceTransform.position) >= distance || dot < 0 || Singleton<GameFlag>.Instance.HasFlag(Flag.CutScene))
				return;

			List<GameObject> hudTextList= new List<GameObject>();
			
			switch (type) {
				case HudType.NormalHurt:
					hudTextList = hudList;
					break;
				case HudType.PlayerHurt:
					hudTextList = hudPlayerList;
					break;
				case HudType.CritHurt:
					hudTextList = hudCritList;
					break;
				default:
					Debug.LogError("hud type error");
					return;
			} 

			// Only damage of at least 1 is shown; a heal or a zero change returns here.
			if(hpChange > -1)
				return;
			
			GameObject curTextObj = null;
			// Branch taken when FactionMgr.Attack reports that the hurt actor's faction can attack
			// the player's faction.
			if (Singleton<FactionMgr>.Instance.Attack(factionId, Module<Player>.Self.actor.factionId))
			{
				// Friendly-to-player hits cycle with playerHudNum, which runs from 6 to 12 and is
				// reset to 6 once it passes 12. With a list of 8, the index is (playerHudNum - 1)
				// % 8, so 6..12 gives 5,6,7,0,1,2,3.
				curTextObj = hudTextList[(playerHudNum++ - 1) % hudTextList.Count];
				if(playerHudNum > 12 )
					playerHudNum = 6;
			}
			else
			{
			 	// The index runs 0..5 and then wraps. For example, curHudNum 5 uses index 5,
			 	// becomes 6 and is reset to 0. A list shorter than 6 repeats objects through the
			 	// modulo.
			 	curTextObj = hudTextList[(curHudNum++) % hudTextList.Count];
				if(curHudNum > 5)
					curHudNum = 0;
			}
			
			var curText = curTextObj.GetComponentInChildren<UnityEngine.UI.Text>(true);			
			curText.text = Mathf.Abs(hpChange).ToString();
			curTextObj.transform.localPosition = UIUtils.WorldToScreen(pos, offsetHudHurt);

			// A zero direction gets a random integer offset of -5..5 on each axis, since the int
			// Range excludes its upper bound.
			if(dir == Vector3.zero)
				dir = new Vector3(UnityEngine.Random.Range(-5,6),UnityEngine.Random.Range(-5,6),UnityEngine.Random.Range (-5,6));
			
			var go = UIUtils.WorldToScreen(pos + dir, offsetHudHurt);
			// Screen-space direction of the hit; the text later moves 100 units along it.
			var lineDir = go - curTextObj.transform.localPosition ;
			curTextObj.SetActive(true);
			
			var ltpC = curTextObj.GetComponent<Tweener.TweenLocalPosition>();
			ltpC.from = curTextObj.transform.localPosition;
			// The container drifts 60 units down over hitNumTweenTime.
			ltpC.to = curTextObj.transform.localPosition + Vector3.down * 60;
			ltpC.duration = hitNumTweenTime;
			ltpC.Reset();
			ltpC.Play(true);
			
			var alpha = curText.gameObject.GetComponent<Tweener.TweenAlpha>();
			alpha.Reset();
			alpha.Play(true);
			
			// The child is recentred because its previous use left it at the end of its own tween.
			curText.transform.localPosition = Vector3.zero;
			var ltp = curText.GetComponent<Tweener.TweenLocalPosition>();
			ltp.from = Vector3.zero;
			ltp.to = lineDir.normalized * 100;
			ltp.duration = hitNumTweenTime ;
			ltp.Reset();
			ltp.Play(true);
			
			// Assigned on every reuse, so only the latest hit's callback clears and hides this
			// object.
			alpha.onFinished = (tween) => 
			{
				curTextObj.GetComponentInChildren<UnityEngine.UI.Text>().text = string.Empty;
				curTextObj.SetActive(false);
			};
		}
		
		[ExposeMethod]
		void AddBubble(Actor actor, string str, float delay = 15f ,int type = 0, int level = 0)
		{
			if(!actor.Visible)
				return;
			foreach(var item in bubbleList)
			{
				if(item.actorId == actor.id)
				{
					if(item.level < level)
					{
						RemoveBubble(new object[]{actor.id});
						// Stops the loop because RemoveBubble has just changed bubbleList.
						break;
					}
				}
			}
			IIndicator ac = actor;
			GameObject b = bubblePanelNormal;
			// Type 1 uses the special panel; every other value uses the normal one.
			if(type == 1)
			{
				b = bubblePanelSpecial;
			}
			var bubb = GameUtils.AddChild(b, bubblePrefab);

			TextMeshProUGUI lab = bubb.GetComponentInChildren<TextMeshProUGUI>();
			lab.text = str;
			var bubbleIcon = new BubbleIcon();
			bubbleIcon.actor = ac;
			bubbleIcon.bubble = bubb.transform;
			bubbleIcon.actorId = actor.id;
			bubbleIcon.level = level;

			var pos = bubbleIcon.actor.GetPos();
			bubb.transform.localPosition = UIUtils.WorldToScreen(pos, offsetBubble);

			bubbleList.Add(bubbleIcon);

			// After delay seconds, the bubble is removed only if it is still listed, because
			// RemoveBubble, RemoveAllbubble or FreshBubble may already have destroyed it.
			Singleton<TaskRunner>.Instance.RunTask(() => 
				{
					if(bubbleList.Contains(bubbleIcon))
					{
						bubbleList.Remove(bubbleIcon);
						Destroy(bubb);
					}
				}, delay);
		}

		void RemoveAllbubble(object[] objs)
		{
			Debug.Log("移除所有气泡");
			// Walks backwards so removals don't shift unvisited entries; objs is ignored.
			for(int i = bubbleList.Count-1; i >= 0; i--)
			{
				var item = bubbleList[i];
				Destroy(item.bubble.gameObject);
				bubbleList.Remove(item);
			}
		}

		/// <summary>
		/// objs[0] must be a boxed int actor id. Only the first match is removed, and the return
		/// keeps foreach from continuing over the changed list.
		/// </summary>
		void RemoveBubble(object[] objs)
		{
			foreach(var item in bubbleList)
			{
				if(item.actorId == (int)objs[0])
				{
					Destroy(item.bubble.gameObject);
					bubbleList.Remove(item);
					return;
				}
			}
		}

		bool Contains(IIndicator id)
		{
			if (IndexOf(id) != -1)
				return true;
			return false;
		}

		/// <summary>
		/// Linear search; == on the interface type compares references.
		/// </summary>
		int IndexOf(IIndicator id)
		{
			for (int i = 0; i < itemList.Count; ++i)
			{
				if (itemList[i].indicator == id)
					return i;
			}

			return -1;
		}

		private MarkItemUI SetText(MarkItemUI item, string str, Vector3 pos ,bool isPlayer = false)
		{
			if (string.IsNullOrEmpty(str))
			{
				if (item.transLabel != null)
				{
					item.label.text = string.Empty;
				}
				return item;
			}
			
			if (str.Length <= 0)
			{
				if (item.transLabel != null)
				{
					labelStack.Push(item.transLabel.gameObject);
				}
				return item;
			}
			
			if (item.transLabel == null)
			{
				GameObject gb = labelStack.Pop();
				GameUtils.AddToChild( indicatorParent, gb.transform, true, true);
				item.label = gb.GetComponentInChildren<TextMeshProUGUI>();
				item.transLabel = gb.transform;
			}
			item.label.text = str;
			item.transLabel.localPosition = UIUtils.WorldToScreen(pos, offsetLabel);
			SetCutScene( item.label.gameObject );
			SetCutScene( item.transLabel.gameObject );
			
			if (isPlayer && item.label.gameObject.activeSelf)
			{
				item.label.gameObject.SetActive(false);
			}
			
			return item;
		}

		/// <summary>
		/// Pops a bar on first use and sets its sprite once, so later bar-type changes are not
		/// applied. The value is clamped, so 1.3 shows as 1.
		/// </summary>
		private MarkItemUI SetBlood(MarkItemUI item, float blood, Vector3 pos, IndicatorNs.BloodBarType type)
		{
			if (item.transBlood == null)
			{
				
				GameObject gb = bloodStack.Pop();
				GameUtils.AddToChild(indicatorParent, gb.transform, true, true);
				item.blood = gb.GetComponentInChildren<UISlider>();
				item.blood.fill.GetComponent<Image>().sprite = GetBloodSprite(type);
				item.transBlood = gb.transform;
			}
			item.blood.Value = Mathf.Clamp(blood,0f,1f);
			item.transBlood.localPosition = UIUtils.WorldToScreen(pos, offsetBlood);
			SetCutScene(item.transBlood.gameObject);
			return item;
		}

		private Sprite GetBloodSprite(IndicatorNs.BloodBarType type)
		{
			switch(type)
			{
			case IndicatorNs.BloodBarType.Human:
				return bloodHuman;
			case IndicatorNs.BloodBarType.Tree:
				return bloodTree;
			}
			return null;
		}

		/// <summary>
		/// Resizes the row list to the manager's tooltip count, copies each tooltip's key data into
		/// its row, and positions the panel at tooltipPos. Hiding destroys every row.
		/// </summary>
		void SetToolTips(bool show)
		{
			if(show)
			{
				tooltipsParent.transform.localPosition = UIUtils.WorldToScreen(idmngr.tooltipPos, offsetToolTips);
				int changeCount = idmngr.GetTooltipCount() - tooltipsList.Count;
				if(changeCount > 0)
				{
					for(int i = 0; i < changeCount; i ++)
					{
						var single = GameUtils.AddChild(tooltipsParent, tooltipsPrefab).GetComponent<UIBase.KeyHint.UIKeyHintSingle>();
						tooltipsList.Add(single);
					}
				}
				else if(changeCount < 0)
				{
					int tooltipStart = tooltipsList.Count;
					int tooltipEnd = tooltipsList.Count - 1;//最后一个
					// Removes rows from the end down to the wanted count. For example, 5 rows and
					// 3 tooltips give changeCount -2, and i runs 4, 3, leaving 3 rows.
					for(int i = tooltipEnd; i>tooltipStart + changeCount - 1; i--) 
					{
						Destroy(tooltipsList[i].gameObject);
						tooltipsList.RemoveAt(i);
					}
				}

				for(int i = 0; i < idmngr.GetTooltipCount (); i++)
				{
					var curTooltip = idmngr.GetTooltip(i);
					var desc = tooltipsList[i].Desc;
					desc.keyInfo = idmngr.GetTooltip(i).description;
					desc.pcKeyType = curTooltip.PcKey;
					desc.ps4Key = curTooltip.ps4Key;
					desc.xboxKey = curTooltip.xboxKey;
					desc.pcKeyName = curTooltip.PcKeyName;
					tooltipsList[i].Desc = desc;
				}

				// On first show the panel is moved to the last sibling so it draws on top, and its
				// vertical layout is recalculated.
				if (!tooltipsParent.activeSelf)
				{
					tooltipsParent.SetActive(true);
					tooltipsParent.GetComponent<RectTransform>().SetAsLastSibling();
					tooltipsParent.GetComponent<LayoutGroup>().CalculateLayoutInputVertical();
				}
			}
			else if(tooltipsList.Count !=0)
			{
				for(int i = 0 ; i < tooltipsList.Count; i ++)
				{
					Destroy(tooltipsList[i].gameObject);
				}
				tooltipsList = new List<UIBase.KeyHint.UIKeyHintSingle>();

				tooltipsParent.SetActive(false);
			}
		}

		private MarkItemUI SetLevel(MarkItemUI item, int level, Vector3 pos)
		{
			if (level > 0)
			{
				if (item.transLevel == null)
				{
					GameObject gb = levelStack.Pop();
					GameUtils.AddToChild( indicatorParent, gb.transform, true, true);
					item.level = gb.GetComponentInChildren<IconLevel>();
					item.transLevel = gb.transform;
				}
				if (item.lv != level)
				{
					item.lv = level;
					item.level.Level = level;
				}
				item.transLevel.localPosition = UIUtils.WorldToScreen(pos, offsetLevel);
				SetCutScene(item.transLevel.gameObject);
			}
			
			return item;
		}

		/// <summary>
		/// Does nothing until the player actor exists. Tooltips and each indicator's parts are then
		/// shown or released by camera range, and blood bars also by player range.
		/// </summary>
		private void FreshPosition()
		{
			if (Module<Player>.Self.actor != null)
			{
				if (target != Module<Player>.Self.actor.transform)
				{
					target = Module<Player>.Self.actor.transform;
				}
			}
			else
			{
				return;
			}
			
			if (idmngr == null)
			{
				idmngr = Module<IndicatorMgr>.Self;
				idmngr.eventor += Idmngr_eventor;
				// Entries collected before the manager was known are dropped.
				itemList.Clear();
			}
			
			float dot = Vector3.Dot(cameraMain.forward,  (idmngr.tooltipPos - (cameraMain.position + cameraMain.forward * 2)).normalized);
			
			if (Vector3.Distance(idmngr.tooltipPos, CameraSystemNs.CameraManager.Instance.SourceTransform.position)< distance && dot >= 0 && !Singleton<GameFlag>.Instance.HasFlag(Flag.CutScene))
			{
				SetToolTips(true);
				
			}
			else
			{
				SetToolTips(false);
			}

			//根据idmngr的count做循环，得到从idmngr实例化出来的Indicator
			for (int i = 0; i < idmngr.count; ++i)
			{
				IIndicator id = idmngr.Get(i);
				
				Vector3 pos = id.GetPos();
				
				float dot1 = Vector3.Dot(cameraMain.forward, (pos - (cameraMain.position + cameraMain.forward * 2)).normalized);
				if (Vector3.Distance(pos, CameraSystemNs.CameraManager.Instance.SourceTransform.position) < distance && dot1 >= 0 )
				{
					if (!Contains(id))
					{
						MarkItemUI item = new MarkItemUI();
						item.indicator = id;
						itemList.Add(item);
						// A newly seen indicator is only registered, and the method returns.
						// Remaining indicators wait a frame, so at most one is registered per
						// call.
						return;
					}
					int index = IndexOf(id);
					if (Vector3.Distance(pos, target.position) < distance && id != curIndicator)
					{
						//血条
						if (id.GetHpPercent() >= 0)
						{
							itemList[index] = SetBlood(itemList[index], id.GetHpPercent(), pos, id.GetBloodBarType());
							if (id.IsBigHpBar())
							{
								bigHpBarInfo.AddBigHpBar(id);
							}
						}
						else
						{
							if (itemList[index].transBlood != null)
							{
								bloodStack.Push(itemList[index].transBlood.gameObject);
								itemList[index].transBlood = null;
							}
							bigHpBarInfo.RemoveBigHpBar(id);
						}
					}
					else
					{
						// In camera range but too far from the player, or the current boss:
						// everything except the icon is released.
						RemoveIDExceptICO(id);
						bigHpBarInfo.RemoveBigHpBar(id);
					}
				}
				else
				{
					// Out of camera range: all parts are released and the entry is dropped.
					RemoveID(id);
					bigHpBarInfo.RemoveBigHpBar(id);
				}
			}
		}
		
		void RemoveIDExceptICO(IIndicator id)
		{
			if (!Contains(id))
				return;
		
			int index = IndexOf(id);
			if (itemList[index].transLabel != null)
			{
				labelStack.Push(itemList[index].transLabel.gameObject);
				itemList[index].transLabel = null;
			}
			if (itemList[index].transBlood != null)
			{
				bloodStack.Push(itemList[index].transBlood.gameObject);
				itemList[index].transBlood = null;
			}
			if (itemList[index].transLevel != null)
			{
				levelStack.Push(itemList[index].transLevel.gameObject);
				itemList[index].transLevel = null;
			}
		}
		
		void RemoveID(IIndicator id)
		{
			if (!Contains(id))
				return;
		
			int index = IndexOf(id);
			if (itemList[index].transICO != null)
			{
				iconStack.Push(itemList[index].transICO.gameObject);
				itemList[index].transICO = null;
			}
			if (itemList[index].transLabel != null)
			{
				labelStack.Push(itemList[index].transLabel.gameObject);
				itemList[index].transLabel = null;
			}
			if (itemList[index].transBlood != null)
			{
				bloodStack.Push(itemList[index].transBlood.gameObject);
				itemList[index].transBlood = null;
			}
			if (itemList[index].transLevel != null)
			{
				levelStack.Push(itemList[index].transLevel.gameObject);
				itemList[index].transLevel = null;
			}
			// All four slots were just cleared, so the entry is always removed here.
			if(itemList[index].transLabel == null 
			   &&itemList[index].transICO == null 
			   &&itemList[index].transBlood == null 
				&&itemList[index].transLevel == null)
			{
				itemList.RemoveAt(index);
			}
		}



		/// <summary>
		/// During a cutscene the bar is hidden. Otherwise every battle entry is checked, attacker
		/// before sufferer, and the last boss found wins. Finding none clears both the bar and
		/// curIndicator.
		/// </summary>
		void FreshBossInfo()
		{
			if(showBossInfo)
			{
				bool show = false;
				if(Singleton<GameFlag>.Instance.HasFlag(Flag.CutScene))
				{
					bigHpBarInfo.SetBossUI(null);
				}
				else
				{
					Singleton<BattleMgr>.Instance.Foreach(
						item => 
						{
							if(item != null)
							{
								if(item.attacker.isBoss)
								{
									curIndicator = item.attacker;
									bigHpBarInfo.SetBossUI(curIndicator);
									show = true;
								}
								else if(item.sufferer.isBoss)
								{
									curIndicator = item.sufferer;
									bigHpBarInfo.SetBossUI(curIndicator);
									show = true;
								}
							}
						});
				}
				if(!show)
				{
				    bigHpBarInfo.SetBossUI(null);
				    curIndicator = null;
				}
			}
		}

		/// <summary>
		/// FreshBossInfo runs after FreshPosition, so the boss skipped for a small blood bar is the
		/// one chosen on the previous frame.
		/// </summary>
		public void FocusLateUpdate()
		{
			if (started == false)
				return;

			FreshPosition();

			FreshBubble();

			FreshBossInfo();
		}

		/// <summary>
		/// Looks up emoji data by id; an unknown id that yields null shows nothing.
		/// </summary>
		public static void ShowEmoji(Transform target, int id)
		{
			ShowEmoji (target, EmojiMngr.GetEmojiData (id));
		}

		/// <summary>
		/// Spawns the emoji at the target's CharacterController height and destroys it when a
		/// 0-to-1 value tween over data.delay finishes. The target must have a CharacterController.
		/// </summary>
		public static void ShowEmoji(Transform target, EmojData emojData)
		{
			EmojData data = emojData;
			
			if(data == null)
				return;
	
			Vector3 offset = Vector3.up * target.GetComponent<CharacterController>().height;
			GameObject gb = GameUtils.AddChild(target.gameObject, ResManager.Load(data.path));
			gb.transform.localPosition = offset;
			Tweener.TweenValue tweener = Tweener.TweenValue.Begin(gb , data.delay, 0, 1, null);
			tweener.onFinished = (s) => 
			{
				Destroy(gb );
			};
		}

		/// <summary>
		/// Parts are active only while GameFlag reports Gaming.
		/// </summary>
		void SetCutScene(GameObject gb)
		{
			if (Singleton<GameFlag>.Instance.Gaming)
			{
				gb.SetActive(true);
				return;
			}
			gb.SetActive(false);
		}

		[ExposeMethod]
		void HideAllText()
		{
		}
		[ExposeMethod]
		void ShowAllText()
		{
		}

		/// <summary>
		/// Repositions every bubble, hiding those out of range or behind the camera. Range is
		/// measured to the source camera's transform rather than SourceTransform.
		/// </summary>
		void FreshBubble()
		{
			for(int i = 0; i < bubbleList.Count; i ++)
			{
				// A bubble whose actor is null or not a live Actor is destroyed. The return leaves
				// the rest unpositioned until the next frame.
				if(bubbleList[i].actor == null || (bubbleList[i].actor as Actor) == null)
				{
					Destroy(bubbleList[i].bubble.gameObject);
					bubbleList.RemoveAt(i);
					return;
				}
				var pos = bubbleList[i].actor.GetPos();
				float dot = Vector3.Dot(cameraMain.forward,  (pos - (cameraMain.position + cameraMain.forward * 2)).normalized);
				if(Vector3.Distance(bubbleList[i].actor.GetPos(), CameraSystemNs.CameraManager.Instance.SourceCamera.transform.position) > bubbleDistance || dot < 0)
				{
					bubbleList[i].bubble.gameObject.SetActive(false);
				}
				else
				{
					bubbleList[i].bubble.gameObject.SetActive(true);
				}
				var pos2 = bubbleList[i].actor.GetPos();
				bubbleList[i].bubble.localPosition = UIUtils.WorldToScreen(pos2 , offsetBubble);
			}
		}

		
		#endregion
		#endregion
	}
}
