/*
 * Keeps the fish of one bowl: it adds them within capacity, feeds, removes, saves and loads them,
 * and passes each fish's state change to the owner as a FishChangeType through OnFishChange. Once
 * a day HourChange makes every fish lose hp and then breeds ready pairs of the same id. The hour
 * is chosen after each wake-up and shared by all bowls through static fields. Capacities come from
 * the Fish_Jar table. The constructor subscribes to the hourly event, so OnDestroy must be called
 * to unsubscribe.
 */
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cyrivan.FarmNs
{
	public class FishBowl
	{
		/// <summary>
		/// Stays 0 until the first wake-up runs RandomConsumeHour. The two hint flags are latched
		/// by the Show methods and cleared on each wake-up.
		/// </summary>
		private static int consumeHour;
		private static bool hungerHintTrigger;
		private static bool deadHintTrigger;

		#region event
		public event Action<FishChangeType, FishInFishBowl> OnFishChange;
		#endregion
		#region lifecycle
		static FishBowl()
		{
			Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent += RandomConsumeHour;
			hungerHintTrigger = false;
			deadHintTrigger = false;
		}

		private List<FishInFishBowl> fishes = new List<FishInFishBowl>();

		public FishBowl(int id, Action<FishChangeType, FishInFishBowl> change)
		{
			OnFishChange = change;
			InitData(id);
			Module<TimeManager>.Self.HourChangedEvent += HourChange;
		}

		/// <summary>
		/// Random.Range with int bounds excludes its maximum, so the hour falls between 8 and 24.
		/// </summary>
		private static void RandomConsumeHour()
		{
			// 游戏设定是0~8时不会腐烂和饥饿，如果消耗时间在0~8之间会导致一整天都不会有消耗
			// 于是决定将消耗时间的区间调为8~24
			consumeHour = UnityEngine.Random.Range(8, 25);
			hungerHintTrigger = false;
			deadHintTrigger = false;
		}

		public static void ShowHungerHint()
		{
			if (!hungerHintTrigger)
			{
                hungerHintTrigger = true;
			}
		}

		public static void ShowDeadHint()
		{
			if (!deadHintTrigger)
			{
                deadHintTrigger = true;
			}
		}

		public void OnDestroy()
		{
			Module<TimeManager>.Self.HourChangedEvent -= HourChange;
		}
		/// <summary>
		/// Without a table row there is no limit. Otherwise normal adds stop once the count reaches
		/// volumn, while bred fish are checked against maxVolumn.
		/// </summary>
		private bool HasFreeSpace
		{
			get { return data == null || data.volumn > fishes.Count; }
		}

		private bool CanReproduce
		{
			get { return data == null || data.maxVolumn > fishes.Count; }
		}
		#endregion

		private FishBowlData data;

		public void InitData(int id)
		{
			data = FishBowlData.GetData(id);
		}

		public int FishCount
		{
			get { return fishes.Count; }
		}

		public FishInFishBowl GetFish(int index)
		{
			return fishes[index];
		}

		public float GetFishHp(int index)
		{
			return fishes[index].CurHp;
		}

		public float GetFishMaxHp(int index)
		{
			return fishes[index].MaxHp;
		}

		public bool IsDead(int index)
		{
			return fishes[index].IsDead;
		}

		public bool IsHunger(int index)
		{
			return fishes[index].IsHunger;
		}

		public int GetFishId(int index)
		{
			return fishes[index].FishId;
		}

		public bool CanAddFish(int id)
		{
			return FishInFishBowl.FishData.GetData(id) != null;
		}

		/// <summary>
		/// Returns false when the id is unknown, which is also logged, or when the limit for this
		/// kind of add is reached.
		/// </summary>
		public bool AddFish(int id, bool AddByReproduce = false)
		{
			var fishData = FishInFishBowl.FishData.GetData(id);
			if (fishData != null)
			{
				if (AddByReproduce ? CanReproduce : HasFreeSpace)
				{
					var fish = new FishInFishBowl(fishData);
					fish.OnFishStateChange += OnFishStateChange;
					fishes.Add(fish);
					if (OnFishChange != null)
					{
						OnFishChange(FishChangeType.Add, fish);
					}
					return true;
				}
			}
			else
			{
				Debug.LogError("wrong id");
			}
			return false;
		}

		private void OnFishStateChange(FishInFishBowl fish)
		{
			if (OnFishChange != null)
			{
				if (fish.IsDead)
				{
					OnFishChange(FishChangeType.Dead, fish);
				}
				else if (fish.IsHunger)
				{
					OnFishChange(FishChangeType.Hunger, fish);
				}
				else
				{
					OnFishChange(FishChangeType.Health, fish);
				}
			}
		}

		public bool HasDeadFish()
		{
			bool flag = false;
			for (int i = 0; i < fishes.Count; i++)
			{
				if (fishes[i].IsDead)
				{
					flag = true;
				}
			}

			return flag;
		}

		/// <summary>
		/// If any fish is dead, all dead fish are removed and an empty list is returned. Only when
		/// none are dead is the last fish removed and returned as one item of its id. An empty bowl
		/// returns an empty list.
		/// </summary>
		public List<IdCount> RemoveFish()
		{
			var result = new List<IdCount>();
			if (fishes.Count <= 0)
			{
				return result;
			}
			var flag = false;
			for (int i = 0; i < fishes.Count; i++)
			{
				if (fishes[i].IsDead)
				{
					var fish = fishes[i];
					fishes.RemoveAt(i);
					if (OnFishChange != null)
					{
						OnFishChange(FishChangeType.Remove, fish);
					}
					flag = true;
					i--;
				}
			}

			if (flag)
			{
				return result;
			}

			result.Add(new IdCount(fishes[fishes.Count - 1].FishId, 1));
			var fish1 = fishes[fishes.Count - 1];
			fishes.RemoveAt(fishes.Count - 1);
			if (OnFishChange != null)
			{
				OnFishChange(FishChangeType.Remove, fish1);
			}
			return result;
		}

		/// <summary>
		/// Only living fish below half hp share the feed; totalLask is their combined missing hp.
		/// </summary>
		public void FeedFish(float feedValue)
		{
			var backlog = new List<FishInFishBowl>();
			for (int i = 0; i < fishes.Count; i++)
			{
                if (!fishes[i].IsDead && fishes[i].IsHunger)
                {
                    backlog.Add(fishes[i]);
                }
			}
			float totalLask = 0;
            float totalMax = 0;
            foreach (var fish in backlog)
            {
                totalLask += fish.MaxHp - fish.CurHp;
                totalMax += fish.MaxHp;
            }
            // Example: need 30 and 20, feed 40, perFeed 20. The second fish is topped up fully,
            // the first gets 20, and each round shares what is left until feed or the backlog
            // runs out.
            if (totalLask >= feedValue)
            {
                while (backlog.Count > 0 && feedValue > 0)
                {
                    // A fish needing less than the even share is filled exactly and leaves the
                    // backlog, and what it did not take is redivided next round.
                    float perFeed = feedValue / backlog.Count;
                    for(int i = backlog.Count - 1; i >= 0; --i)
                    {
                        float lack = backlog[i].MaxHp - backlog[i].CurHp;
                        if (lack < perFeed)
                        {
                            feedValue -= lack;
                            backlog[i].Feed(lack);
                            backlog.RemoveAt(i);
                            continue;
                        }
                        else
                        {
                            feedValue -= perFeed;
                            backlog[i].Feed(perFeed);
                        }
                    } 
                }
            }
            else
            {
                foreach (var fish in backlog)
                {
                    fish.Feed(fish.MaxHp - fish.CurHp);
                }
                feedValue -= totalLask;
                //需增加的部分必然大于0
                float sum = 0f;
                foreach (var fish in fishes)
                {
                    sum += fish.MaxHp;
                }
                // The rest goes to all fish in proportion to MaxHp: 20 left over MaxHp 100, 100
                // and 200 gives perFeed 0.05, so they get 5, 5 and 10. Hp can rise above MaxHp,
                // and more than 1.5 times MaxHp counts as dead.
                float perFeed = feedValue / sum;
                foreach (var fish in fishes)
                {
                    fish.Feed(fish.MaxHp * perFeed);
                }
            }
		}
		public void HourChange()
		{
			if (Module<TimeManager>.Self.Hour == consumeHour)
			{
				foreach (var fish in fishes)
				{
					fish.ConsumeHp();
				}
				CheckReproduce();
			}
		}

		//繁殖
		private void CheckReproduce()
		{
			// Pairs on a copy, so Reproduce can grow the real list. From the end, each living
			// ready fish takes the first earlier living ready fish of its id. Both then leave the
			// copy, so a fish breeds at most once per check.
			var tempFishes = new List<FishInFishBowl>(fishes);
			for(int i = tempFishes.Count - 1; i >= 0; --i)
			{
				if (!tempFishes[i].IsDead && tempFishes[i].CanReproduce)
				{
					for (int j = 0; j < i; ++j)
					{
                        if (!tempFishes[j].IsDead && tempFishes[j].FishId == tempFishes[i].FishId && tempFishes[j].CanReproduce)
						{
							this.Reproduce(tempFishes[i], tempFishes[j]);
							tempFishes.RemoveAt(i);
							tempFishes.RemoveAt(j);
							--i;
							break;
						}
					}
				}
			}
		}

		//两条鱼繁殖，指定鱼缸中的鱼
		private void Reproduce(FishInFishBowl fish1, FishInFishBowl fish2)
		{
			// Needs room under maxVolumn. Resets both parents' counters and adds one bred fish of
			// the first parent's id.
			if (CanReproduce)
			{
				fish1.Reproduce();
				fish2.Reproduce();
				AddFish(fish1.FishId, true);
			}
		}

		#region 存储与读取
		/// <summary>
		/// Per fish: its id, then its own hp and scale, in the order Deserialize reads them.
		/// </summary>
		public void Serialize(BinaryWriter w)
		{
			w.Write(fishes.Count);
			foreach (var fish in fishes)
			{
				w.Write(fish.FishId);
				fish.Serialize(w);
			}
		}

		/// <summary>
		/// Appends to the list without raising Add events. For an unknown id the error is logged
		/// and its hp and scale floats are skipped, so later fish still read in order.
		/// </summary>
		public void Deserialize(BinaryReader r)
		{
			var fishCount = r.ReadInt32();
			for (int i = 0; i < fishCount; i++)
			{
				var fishId = r.ReadInt32();
				var data = FishInFishBowl.FishData.GetData(fishId);
				if (data == null)
				{
					Debug.LogError(fishId);
					r.ReadSingle();
					r.ReadSingle();
				}
				else
				{
					var fish = new FishInFishBowl(data);
					fish.OnFishStateChange += OnFishStateChange;
					fish.Deserialize(r);
					fishes.Add(fish);
				}
			}
		}
		#endregion
		public class FishBowlData
		{
			/// <summary> 道具编号 </summary>
			[DbReader.DbField("ItemId", ',')]
			public int ItemId { get; set; }

			/// <summary> 鱼缸最大容量 </summary>
			[DbReader.DbField("FishAmount", ',')]
			public float volumn { get; set; }

			/// <summary> 鱼缸最大繁殖容量 </summary>
			[DbReader.DbField("FishAmount_Max", ',')]
			public float maxVolumn;

			private static List<FishBowlData> LoadData()
			{
				var reader = LocalDb.cur.ReadFullTable("Fish_Jar");
				var result = DbReader.Read<FishBowlData>(reader, 20);
				return result;
			}

			/// <summary>
			/// Loaded on first use of the type; GetData returns the first matching row or null.
			/// </summary>
			private static List<FishBowlData> datas = LoadData();

			public static FishBowlData GetData(int id)
			{
				return datas.Find(o => o.ItemId == id);
			}
		}
	}
}
