/*
 * Drives one round of rope throwing. InitGame stores the roots and anchors, then StartGame loads
 * the UI, builds one AnimalBehavior track per TrackInfo and sets the rope count. Track events
 * report back here: a catch updates the per-type counts, the difficulty and the rope, and a catch
 * or a miss ends the game once no ropes remain. The rope object is rebuilt in LateUpdate whenever
 * it is missing and ropes remain, and each finished throw costs one rope. GameOver runs once,
 * computing rewards, showing the summary and calling gameOver; EndGame tears everything down and
 * adds the rewards to the player's bag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Cyrivan.NminiGamesNs
{
	public class CatchCowGameCtr : MonoBehaviour
	{
		[SerializeField]
		private GameObject GameRoot;
		[SerializeField]
		private GameObject uiRoot;
		[SerializeField]
		private GameObject TrackRoot;
		[SerializeField]
		private Transform targetTrans;
		[SerializeField]
		[Header("剩余绳子")]
		private int LeftCircleNum;

		[Header("跑道配置")]
		public TrackInfo[] AnimalsAtribs;
		[Header("难度配置")]
		public DifficultyAdjust[] difficultys;
		[Header("捕获信息")]
		public CatchStatInfo[] catchedInfos;
		public ParticleSystem Catcheffect;
		
		private List<AnimalBehavior> animalsBehaviors;
		private SnorterCtr snorterCtr;
		private CatchCowUI curCowUI;

		private Transform pullTrans;

		private int curCatchAnimalNumber = 0;
		private int leftCircleNum;
		/// <summary>
		/// Catch counts indexed by (int)AninmalType. The array is sized 4 in Start, so type values
		/// must stay within 0..3.
		/// </summary>
		private int[] catchedAnimals;

		/// <summary>
		/// Guards GameOver so that the summary and the rewards are produced once per controller.
		/// </summary>
		private bool isGameOver = false;

        List<IdCount> rewards = new List<IdCount>();
      

        public Action<int> gameOver;
      

        void Start()
		{
            if (animalsBehaviors == null)
			{
				animalsBehaviors = new List<AnimalBehavior>();
			}
		    
			catchedAnimals = new int[4];

        }

		void Update()
		{
			// The game ends only once the last rope is used and the rope is neither flying nor
			// being dragged, so a final throw can still land a catch first.
			if (leftCircleNum <= 0)
			{
				if (!snorterCtr.IsThowing && !snorterCtr.Dragging)
				{
					if (!isGameOver)
					{
						GameOver();
						isGameOver = true;
					}

				}
			}
		}

        
		void LateUpdate()
		{
			// DestroySnorter only calls Destroy, which Unity defers to the end of the frame, so
			// snorterCtr compares equal to null only later. Calling this every frame builds the
			// replacement once that happens.
			CreateSnorter();
        }


        //初始化
        public void InitGame(GameObject _cowRoot, Transform _palyer, GameObject _uiRoot,Transform _pullTrans)
		{

			GameRoot = _cowRoot;
			targetTrans = _palyer;
			pullTrans = _pullTrans;
            uiRoot = _uiRoot;
		}
        //开始游戏
        public void StartGame()
		{
			LoadUI();
            
            // leftCircleNum is set only after this line, so on a fresh controller (count 0) this
            // returns early and LateUpdate builds the rope.
            CreateSnorter();
            
            CreateAnimal();
			leftCircleNum = LeftCircleNum;

        }
        //销毁游戏
        public void EndGame()
		{
            DestroyAnimal();
            DestroySnorter();
            DestroyUI();

            // Hands over the rewards gathered by SumupGame; the list is empty if the game never
            // reached GameOver.
            Cyrivan.ModuleNs.Module<Cyrivan.Player>.Self.bag.AddItemList(rewards, true, Cyrivan.ItemSystem.AddItemMode.Default);
        }
        //游戏结束
        public void GameOver()
		{

			if (isGameOver)
			{
				return;
			}
			isGameOver = true;
			SumupGame();
			EffectClose();
            gameOver(curCatchAnimalNumber);
        }

		void ShowLeftCircle()
		{
			// Subscribed to the rope's onEndThrow, so each finished throw costs one rope;
			// ShowCircleNum skips negative counts.
			leftCircleNum--;
			ShowCircleNum(leftCircleNum);
			
		}

		public void UpdateMouseDown()
		{
			if (leftCircleNum > 0)
			{
				// A throw needs a rope left and a rope object that is idle.
				if (snorterCtr != null && !snorterCtr.IsThowing && !snorterCtr.Dragging)
				{
					snorterCtr.ThrowRope();

				}
			}
		}

		//套绳
		private void CreateSnorter()
		{

			if (snorterCtr != null || leftCircleNum <= 0)
			{
                
                return;
			}
           
			GameObject respfb = MiniResMgr.Load("Prefabs/cowRope");
			GameObject tempObj = GameUtils.AddChild(GameRoot, respfb);
			tempObj.SetActive(true);
			// Re-parented to the player anchor and zeroed, so the rope starts at the anchor's
			// origin.
			tempObj.transform.parent = targetTrans;
			tempObj.transform.localPosition = Vector3.zero;
			tempObj.transform.localRotation = Quaternion.identity;
			snorterCtr = tempObj.GetComponent<SnorterCtr>();

			snorterCtr.onEndThrow += ShowLeftCircle;
		}
        //销毁套绳
		private void DestroySnorter()
		{
			if (snorterCtr != null)
			{
				Destroy(snorterCtr.gameObject);
			}

		}


        //总结
        private void SumupGame()
		{
			DestroyAnimal();
			DestroySnorter();
			ActiveSumUp(true);

            int totalCount = 0;
            // Rewards come per catch type from that type's count, plus a general reward from the
            // total. With 2 catches of one type and 3 of another, GetGeneralResult receives 5.
            for (int i = 0; i < catchedInfos.Length; i++)
            {
                totalCount += catchedInfos[i].curCatchedNumber;
                rewards.AddRange(CatchCowRewardMgr.GetResult(catchedInfos[i].curCatchedNumber, catchedInfos[i].type));
            }

            rewards.AddRange(CatchCowRewardMgr.GetGeneralResult(totalCount));

            ShowSumUp();
		}


        //更新难度难度
        private void UpdateDifficulty(int trackIndex, int curCatchedNumber)
		{
			if (difficultys == null ||animalsBehaviors == null || animalsBehaviors.Count == 0 || animalsBehaviors[trackIndex] == null)
			{
				return;
			}
			for (int i = 0; i < difficultys.Length; i++)
			{
				// Picks the first tier whose times exceeds the catch count, then a random curve
				// from that tier. With tiers of times 3 and 6, a count of 2 uses tier 0, a count
				// of 4 uses tier 1, and 6 or more leaves the curve unchanged. The new curve
				// applies to that track's next spawned animal.
				if (curCatchedNumber < difficultys[i].times)
				{
					animalsBehaviors[trackIndex].UpDifficulty(difficultys[i].speed[UnityEngine.Random.Range(0, difficultys[i].speed.Length)]);
					return;
				}
			}

		}
      


        //创建动物
        private void CreateAnimal()
		{
			if (animalsBehaviors == null)
			{
				animalsBehaviors = new List<AnimalBehavior>();
			}
			animalsBehaviors.Clear();

			for (int i = 0; i < AnimalsAtribs.Length; i++)
			{
				// Each track is a clone of TrackRoot. Index i is both the track index and its
				// position in animalsBehaviors, which UpdateDifficulty relies on.
				GameObject tempTrack = GameUtils.AddChild(gameObject, TrackRoot);
				AnimalBehavior curAnimalBehavior = tempTrack.AddComponent<AnimalBehavior>();

				// Every track starts with a random curve from the first tier, so
				// difficultys[0].speed must not be empty.
				AnimationCurve curSpeed =  difficultys[0].speed[UnityEngine.Random.Range(0, difficultys[0].speed.Length)];
				
				curAnimalBehavior.InitBehavior(i, curSpeed, AnimalsAtribs[i], tempTrack, targetTrans,pullTrans);
				curAnimalBehavior.BeCatched += OnBeCatched;
				curAnimalBehavior.OnEndTurn += OnEndTrun;
				curAnimalBehavior.OnHitAnimalBody += OnHitAnimalBody;
				curAnimalBehavior.CatcheSucceed += OnSucceed;
				curAnimalBehavior.LostCatch += OnLostCatch;
				curAnimalBehavior.createNewAnimal += OnCreateAnimal;
				
				curAnimalBehavior.CreateAnimal();

				animalsBehaviors.Add(curAnimalBehavior);

			}

		}

        //销毁动物
        private void DestroyAnimal()
		{
			if (animalsBehaviors != null)
			{
				for (int i = 0; i < animalsBehaviors.Count; i++)
				{
					// Handlers are removed before DestroyAnimal, so its createNewAnimal call no
					// longer reaches this controller.
					animalsBehaviors[i].LostCatch -= OnLostCatch;
					animalsBehaviors[i].BeCatched -= OnBeCatched;
					animalsBehaviors[i].OnEndTurn -= OnEndTrun;
					animalsBehaviors[i].OnHitAnimalBody -= OnHitAnimalBody;
					animalsBehaviors[i].CatcheSucceed -= OnSucceed;
					animalsBehaviors[i].createNewAnimal -= OnCreateAnimal;
					animalsBehaviors[i].DestroyAnimal();
					GameObject.Destroy(animalsBehaviors[i].gameObject);

				}
				animalsBehaviors.Clear();
			}
		}


        //创建段
        void OnCreateAnimal(Animal obj)
		{
			ShowNextAnimal(obj.Attrib.sprite);
		}

        //关闭特效
        private void EffectClose()
		{
			Catcheffect.gameObject.SetActive(false);
			for (int i = 0; i < catchedInfos.Length; i++)
			{
				catchedInfos[i].effect.gameObject.SetActive(false);
			}
		}

        //没捕捉到
        void OnLostCatch(int arg1, Animal arg2)
		{
			if (leftCircleNum <= 0)
			{
				GameOver();
			}
		}

        //捕捉到
        void OnSucceed(int arg1, Animal arg2)
		{
		
			curCatchAnimalNumber++;
			// Updates both the per-type array shown in the UI and the first matching catchedInfos
			// entry used by the summary.
			catchedAnimals[(int)arg2.Attrib.Type] += 1;
			for (int i = 0; i < catchedInfos.Length; i++)
			{
				if (catchedInfos[i].type == arg2.Attrib.Type)
				{
					catchedInfos[i].curCatchedNumber++;
					break;
				}
			}
			UpdateDifficulty(arg1, curCatchAnimalNumber);
			ShowCathedNum(catchedAnimals);
			// Replaces the rope that held the caught animal; see LateUpdate for when the new rope
			// appears.
			DestroySnorter();
			CreateSnorter();

			HideUI();
			EffectClose();
			if (leftCircleNum <= 0)
			{
				GameOver();
			}
		}

        //被捕捉
        void OnBeCatched(int arg1, Animal arg2)
		{

			snorterCtr.OnCatch();

            // Plays the effect of each catchedInfos entry matching the animal's type;
            // Catcheffect's scale comes from the last match.
            for (int i = 0; i < catchedInfos.Length; i++)
			{
				if (catchedInfos[i].type == arg2.Attrib.Type)
				{
					catchedInfos[i].effect.gameObject.SetActive(true);
					arg2.setEffect(catchedInfos[i].effect);
					catchedInfos[i].effect.Play();

					Catcheffect.transform.localScale = Vector3.one * catchedInfos[i].sclae;
				}
			}
			Catcheffect.gameObject.SetActive(true);
			Catcheffect.gameObject.transform.position = arg2.transform.position;
			Catcheffect.Play();

			RunAnimal curAnimal = arg2 as RunAnimal;
			// The rope is tied to the first hold bone during the turn, then moved to the head bone
			// in OnEndTrun.
			snorterCtr.BlindTrans(curAnimal.FristHoldBone);
		}

        //回正后
        void OnEndTrun(int arg1, Animal arg2)
		{
			RunAnimal curAnimal = arg2 as RunAnimal;
			snorterCtr.BlindTrans(curAnimal.HeadBone);
			ShowUI();
		}

        //碰撞后
        void OnHitAnimalBody(Animal obj)
		{
		}

        
		//UI
		//加载UI
		public void LoadUI()
		{
			GameObject uiPrefab = MiniResMgr.Load("Prefabs/CatchCowUI");
			GameObject tempUI = GameUtils.AddChild(uiRoot, uiPrefab);
			(tempUI.transform as RectTransform).sizeDelta = Vector2.zero;
			curCowUI = tempUI.GetComponent<CatchCowUI>();
			// The UI gets the configured rope count, because leftCircleNum is not yet set when
			// StartGame calls this.
			curCowUI.InitUI(LeftCircleNum);
			HideUI();
		}
		//销毁UI
		public void DestroyUI()
		{
			if (curCowUI)
			{
				Destroy(curCowUI.gameObject);
			}
		}
		//隐藏UI
		private void HideUI()
		{
			if (curCowUI)
			{
				curCowUI.HideScroll();
				curCowUI.ActiveSumUp(false);
			}
		}
		//显示UI
		private void ShowUI()
		{
			if (curCowUI)
			{
				curCowUI.ShowScroll();
			}
		}
		//增加滑动条值
		private void IncreaseValue(float var)
		{
			if (curCowUI)
			{
				curCowUI.IncreaseValue(var);
			}

		}
		//减少滑动条值
		private void ReduceValue(float var)
		{
			if (curCowUI)
			{
				curCowUI.ReduceValue(var);
			}
		}


        //显示时间
        private void ShowTime(float time)
		{
			if (curCowUI)
			{
				curCowUI.SetTime(time);
			}

		}

        //显示牛
        private void ShowCathedNum(int[] cowNum)
		{
			if (curCowUI)
			{
				curCowUI.SetCatchedNum(cowNum);
			}
		}

        //显示套绳剩余
        private void ShowCircleNum(int number)
		{
			if (curCowUI && number >= 0)
			{
				curCowUI.SetCircleNum(number);
			}
		}
        //显示下个
        private void ShowNextAnimal(Sprite sprite)
		{
			if (curCowUI)
			{
				curCowUI.ShowNext(sprite);
			}
		}
        //显示总结
        public void ShowSumUp()
		{

			if (curCowUI)
			{
				curCowUI.ShowSumValue(catchedInfos);
                curCowUI.ShowRewards(rewards);
				curCowUI.SetTextStr(TextMgr.GetStr(100523), TextMgr.GetStr(100474));
				UISystemNs.UIStateComm.Instance.SetCursor(true);

			}

		}
        //激活总结
        public void ActiveSumUp(bool active)
		{
			if (curCowUI)
			{
				curCowUI.ActiveSumUp(active);
				curCowUI.ActiveAnimalNumbers(!active);
			}
		}
        
        //正常结束
        public bool IsNormalEnd()
        {
            // True once every rope is used, however many animals were caught.
            return leftCircleNum <= 0;
        }


    }



}
