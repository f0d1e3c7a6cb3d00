/*
 * Tracks one fish's hp and size from its Fish_Att row. Hp starts full and drops by one day's share
 * on each ConsumeHp call, which also counts days toward breeding and latches the bowl-wide hints.
 * Feed raises hp. Both calls raise OnFishStateChange for the owning bowl. Only hp and scale are
 * saved.
 */
using Cyrivan.ModuleNs;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.FarmNs
{
	public class FishInFishBowl
	{
		#region event
		public event Action<FishInFishBowl> OnFishStateChange;
		#endregion
		#region life
		private FishData data;
		private int reproduceDayCount;
		private float consumeValue;
		public FishInFishBowl(FishData data)
		{
			this.data = data;
			this.CurHp = data.MaxHp;
			// Loss per call spreads MaxHp over the lifespan: MaxHp 100 and MaxLiveDay 10 give 10,
			// so an unfed fish dies on the tenth call.
			this.consumeValue = data.MaxHp / data.MaxLiveDay;
			// Min and Max let the two Scale entries come in either order.
			this.Scale = UnityEngine.Random.Range(Mathf.Min(data.Scale[0], data.Scale[1]), Mathf.Max(data.Scale[0], data.Scale[1]));
		}

		public bool IsDead
		{
			// Overfeeding kills too: hp above 1.5 times MaxHp counts as dead.
			get { return CurHp <= 0 || CurHp > data.MaxHp * 1.5f; }
		}

		public float CurHp
		{
			get; private set;
		}

		public bool IsHunger
		{
			get { return CurHp < data.MaxHp / 2f; }
		}

		public float MaxHp
		{
			get { return data.MaxHp; }
		}

		public int FishId
		{
			get { return data.ItemId; }
		}

		public string ModelPath
		{
			get { return data.ModelPath; }
		}

		public float Scale
		{
			get; private set;
		}

		/// <summary>
		/// The counter rises once per ConsumeHp on a living fish and is zeroed by Reproduce.
		/// </summary>
		public bool CanReproduce
		{
			get { return data.DayToReproduce <= this.reproduceDayCount; }
		}
		#endregion

		public void Feed(float value)
		{
			if (IsDead)
			{
				return;
			}
			CurHp += value;
			if (OnFishStateChange != null)
			{
				OnFishStateChange(this);
			}
		}

		public void ConsumeHp(float multiple = 1)
		{
			if (IsDead)
			{
				return;
			}
			CurHp -= consumeValue * multiple;
			// The dead check comes first, since dead hp is also below half.
			if (IsDead)
			{
                FishBowl.ShowDeadHint();
			}
			else if (IsHunger)
			{
                FishBowl.ShowHungerHint();
			}
			if (OnFishStateChange != null)
			{
				OnFishStateChange(this);
			}
			this.reproduceDayCount += 1;
            
		}

		public void Reproduce()
		{
			this.reproduceDayCount = 0;
		}
		#region 存储与读取
		public void Serialize(BinaryWriter w)
		{
			w.Write(CurHp);
			w.Write(Scale);
		}

		/// <summary>
		/// reproduceDayCount is not read here, so a loaded fish counts breeding days from 0.
		/// </summary>
		public void Deserialize(BinaryReader r)
		{
			CurHp = r.ReadSingle();
			Scale = r.ReadSingle();
		}
		#endregion
		public class FishData
		{
			[DbReader.DbField("ItemId", ',')]
			public int ItemId { get; set; }

			[DbReader.DbField("HpMax", ',')]
			public float MaxHp { get; set; }
			/// <summary> 寿命 </summary>
			[DbReader.DbField("SurvivalDays", ',')]
			public float MaxLiveDay { get; set; }

			[DbReader.DbField("ProductionCycle", ',')]
			public int DayToReproduce;

			[DbReader.DbField("PrefabPath", ',')]
			public string ModelPath { get; set; }

			[DbReader.DbField("Scale", ',')]
			public float[] Scale { get; set; }

			private static List<FishData> LoadData()
			{
				var reader = LocalDb.cur.ReadFullTable("Fish_Att");
				var result = DbReader.Read<FishData>(reader, 20);
				return result;
			}

			/// <summary>
			/// Loaded on first use of the type; lookups return the first row with the item id.
			/// </summary>
			private static List<FishData> datas = LoadData();

			public static FishData GetData(int id)
			{
				return datas.Find(o => o.ItemId == id);
			}

			public static bool HasId(int id)
			{
				return datas.Find(o => o.ItemId == id) != null;
			}
		}
	}
}
