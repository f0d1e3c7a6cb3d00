/*
 * Runs a planting box that holds at most one Plant and feeds it from its nutrient level. OnUpdate
 * turns elapsed game time into whole seconds for Grow. Grow lets the plant grow, charges nutrient
 * only for the seconds it actually grew, and records how much was spent while the level stayed
 * above the plant's perfect threshold. At harvest that share becomes the chance of an extra drop.
 * Plant keeps growth points for the body and an optional fruit, plus the model level and ripeness,
 * and puts drops into the player's bag. Box changes ask FarmModule to refresh water grid
 * consumers, which add nutrient through IWaterConsumer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Fenbemex;
using Cyrivan.ModuleNs;
using Cyrivan.ItemSystem;
using Cyrivan.ItemDropNs;
using Cyrivan.Operate;


namespace Cyrivan.HomeNs
{	
    public class PlantingBoxUnit : NutrientContainerUnit, IConsumer, IWaterConsumer
    {
        #region event
        public event Action OnPlantPlant;
        public event Action OnPlantDestroy;
        public event Action OnGrowing;
        public event Action OnModelLevelChange;
        #endregion
        #region lifecycle
        public PlantingBoxUnit(ItemFarmNormalItemCmpt item, ItemNutrientContainerCmpt container) : base(item, container)
        {
            BoxSize = container.Size;
        }

        public PlantingBoxSize BoxSize
        {
            get; private set;
        }

        public bool HasPlant
        {
            get { return this.plant != null; }
        }

        public bool PlantHasFruit
        {
            get { return this.HasPlant ? this.plant.HasFruit : false; }
        }

        /// <summary>
        /// The threshold as a share of capacity, e.g. 30 of 100 gives 0.3; 0 with no plant.
        /// </summary>
        public float GrowPerfectNutrientPercent
        {
            get { return this.HasPlant ? (float)plant.GrowPerfectNutrient / (float)MaxNutrient : 0; }
        }

        public int GrowPerfectNutrient
        {
            get { return HasPlant ? plant.GrowPerfectNutrient : 0; }
        }

        public string PlantPath
        {
            get { return this.HasPlant ? plant.PlantModelPath : string.Empty; }
        }

        public string PlantName
        {
            get { return this.HasPlant ? plant.PlantName : string.Empty; }
        }

        public string PlantIconPath
        {
            get { return this.HasPlant ? plant.PlantIconPath : string.Empty; }
        }

        public bool IsBadSeason
        {
            get { return this.plant != null ? this.plant.IsBadSeason : false; }
        }

        public float CurrentGrowingPercent
        {
            // Fruit progress once the body is grown and the plant bears fruit, otherwise body
            // progress.
            get { return this.PlantIsGrowingFruit? this.plant.FruitGrowPercent : this.plant.PlantGrowPercent; }
        }

        public bool PlantIsGrowingFruit
        {
            get { return plant != null && plant.IsGrowingFruit; }
        }

        public Vector3 PlantScale
        {
            // Maps body growth 0..1 to scale 0.5..1, e.g. 0.4 gives 0.7.
            get { return HasPlant ? Vector3.one * (plant.PlantGrowPercent * 0.5f + 0.5f) : Vector3.zero; }
        }

        public Vector3 FruitScale
        {
            get { return this.HasPlant ? this.plant.HasFruit? Vector3.one * this.plant.FruitGrowPercent : Vector3.zero : Vector3.zero; }
        }

        public bool PlantRiped
        {
            get { return this.HasPlant ? plant.Riped : false; }
        }

        public GameTimeSpan GetTimeToRipe()
        {
            // Uses the seconds cached by the last Plant.Grow, for the current stage only,
            // truncated to whole seconds. Plant.GetTimeToRipe, which sums both stages, is not used
            // here.
            return new GameTimeSpan(0, 0, (int)(this.PlantIsGrowingFruit ? this.plant.FruitRipedSecond : this.plant.PlantRipedSecond));
        }

        #endregion

        /// <summary>
        /// Both totals cover the current plant's life and are zeroed by SetPlant. Their ratio is
        /// the extra drop chance passed to Plant.Harvest.
        /// </summary>
        private float totalPerfectGrowNutrientValue;
        private float totalNutrientValue;

        /// <summary>
        /// Game time up to which growth has been applied.
        /// </summary>
        private GameDateTime lastGrowTime;

        Plant plant;

        /// <summary>
        /// Starts the clock at the current game time, so a plant does not grow for time before it
        /// was set. OnPlantPlant fires before the plant's events are relayed. An existing plant is
        /// replaced without DestroyNotRiped.
        /// </summary>
        public void SetPlant(ItemSeedCmpt seed)
        {
            this.totalPerfectGrowNutrientValue = 0;
            this.totalNutrientValue = 0;
            this.plant = new Plant(seed);
            lastGrowTime = Module<TimeManager>.Self.DateTime;
            if (OnPlantPlant != null)
            {
                OnPlantPlant();
            }
            plant.OnGrowing += () =>
            {
                if (this.OnGrowing != null)
                {
                    this.OnGrowing();
                }
            };
            plant.OnModelLevelChange += () =>
            {
                if (this.OnModelLevelChange != null)
                {
                    this.OnModelLevelChange();
                }
            };
            Module<FarmModule>.Self.UpdateWaterGridsConsumer();
        }

        public void HarvestPlant()
        {
            // Harvest does nothing on an unripe plant and returns true only for a fruitless one,
            // which is then cleared. A fruiting plant stays, with its fruit reset to regrow.
            if (plant.Harvest(this.totalPerfectGrowNutrientValue / this.totalNutrientValue))
            {
                DestroyPlant();
                Module<FarmModule>.Self.UpdateWaterGridsConsumer();
            }
        }

        public bool TryAddNutrient(float value, bool addByPlayer = false)
        {
            // All or nothing: with capacity 100 and level 90, 10 is added but 11 is refused and
            // nothing changes. A negative value always passes and is clamped at 0.
            if (value <= this.MaxNutrient - this.CurrentNutrient)
            {
                ChangeNutrient(value, addByPlayer);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool CanAddNutrient(int value)
        {
            // Same room check as TryAddNutrient, without changing anything.
            if (value <= this.MaxNutrient - this.CurrentNutrient)
            {
                return true;
            }
            return false;
        }

        public void DestroyPlant()
        {
            // Needs a plant. Destroy drops go to the bag only if the plant is not ripe, so
            // clearing a harvested fruitless plant gives none.
            plant.DestroyNotRiped();
            plant = null;
            if (OnPlantDestroy != null)
            {
                OnPlantDestroy();
            }
            Module<FarmModule>.Self.UpdateWaterGridsConsumer();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (plant != null)
            {
                // Whole game seconds since the last step; fractions carry to the next update
                // because lastGrowTime moves on by the whole seconds grown only.
                int sec = (int)(Module<TimeManager>.Self.DateTime - lastGrowTime).TotalSeconds;
                // E.g. 3.7 seconds since lastGrowTime grows 3 and keeps 0.7 for later; a long gap
                // is caught up in one call.
                if (sec > 0)
                {
                    lastGrowTime = lastGrowTime.AddSeconds(sec);
                    Grow(sec);
                }
            }
        }

        /// <summary>
        /// 生长。生长完全需要的时间，实际生长需要的时间
        /// </summary>
        private float Grow(float seconds)
        {
            var leftSeconds = seconds;
		
            // Plant.Grow returns the seconds it could not use because it stalled at a zero rate or
            // ripened, so nutrient is charged only for the rest: 10 s with 4 unused at 2 per
            // second uses 12.
            var actualNeedSeconds = plant.Grow(leftSeconds);
            var finalNutrientUsed = (leftSeconds - actualNeedSeconds) * plant.NutrientConsume;

            // Only the part spent above the threshold counts as perfect: level 40, threshold 30
            // and 12 used adds 10 to the perfect total and 12 to the total.
            if (CurrentNutrient > GrowPerfectNutrient)
            {
                if (CurrentNutrient - finalNutrientUsed < GrowPerfectNutrient)
                {
                    totalPerfectGrowNutrientValue += CurrentNutrient - GrowPerfectNutrient;
                }
                else
                {
                    totalPerfectGrowNutrientValue += finalNutrientUsed;
                }
            }

            totalNutrientValue += finalNutrientUsed;

            // Growth does not wait for nutrient. The level is clamped at 0 while both totals still
            // add the full amount.
            ChangeNutrient(-finalNutrientUsed);
            Module<FarmModule>.Self.UpdateWaterGridsConsumer();
            return finalNutrientUsed;
        }

        /// <summary>
        /// Debug text with nutrient level, growth percentages and the perfect ratio.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("营养液:" + CurrentNutrient + "/" + MaxNutrient);
            if(plant!=null)
            {
                sb.AppendLine("成长百分比:" + plant.PlantGrowPercent);
                if(plant.HasFruit)
                {
                    sb.AppendLine("果实成长百分比:" + plant.FruitGrowPercent);
                }
                sb.AppendLine(string.Format ("完美生长信息:{0}/{1}={2}" , totalPerfectGrowNutrientValue , totalNutrientValue , totalPerfectGrowNutrientValue/totalNutrientValue ));
            }
            return sb.ToString();
        }

        /// <summary>
        /// After the base data come box size, total, perfect total and the plant flag, then seed id
        /// and plant data when a plant exists.
        /// </summary>
        protected override void OnSerialize(BinaryWriter w)
        {
            base.OnSerialize(w);
            w.Write((int)BoxSize);

            w.Write(totalNutrientValue);
            w.Write(totalPerfectGrowNutrientValue);
            w.Write(HasPlant);
            if (HasPlant)
            {
                w.Write(plant.SeedId);
                plant.Serialize(w);
            }
        }
		
        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);
            BoxSize = (PlantingBoxSize)r.ReadInt32();

            // Totals are read into locals because SetPlant zeroes them, and are assigned after the
            // plant is rebuilt. lastGrowTime is not saved, so SetPlant restarts growth from load
            // time; it also raises OnPlantPlant and refreshes the water grids.
            var total = r.ReadSingle();
            var totalPerfect = r.ReadSingle();
            var hasPlant = r.ReadBoolean();
            if (hasPlant)
            {
                var seedId = r.ReadInt32();
                SetPlant(ItemObject.CreateItem(seedId).GetComponent<ItemSeedCmpt>());
                plant.Deserialize(r);
            }
            totalNutrientValue = total;
            totalPerfectGrowNutrientValue = totalPerfect;
        }

        SeedTypeEnum IWaterConsumer.GetSeedType()
        {
            return this.SeedType;
        }

        /// <summary>
        /// Goes through TryAddNutrient, so an amount larger than the free room is refused whole.
        /// </summary>
        void IWaterConsumer.AddNutrientByWaterGrid(float value)
        {
            this.TryAddNutrient(value);
        }

        float IWaterConsumer.GetCurrentNeedNutrient()
        {
            // The need is the free room below capacity.
            return MaxNutrient - CurrentNutrient;
        }
    }

    /// <summary>
    /// Growth state of one seed: body points up to TotalPoint, then, if the seed bears fruit, fruit
    /// points up to FruitTotalPoint.
    /// </summary>
    public class Plant
    {
        private ItemSeedCmpt seed;
        private float currentPlantGrowValue;
        private float currentFruitGrowValue;
        public int SeedId
        {
            get { return seed.ItemObject.ItemDataId; }
        }

        public float PlantRipedSecond { get; private set; }

        public float FruitRipedSecond { get; private set; }

        /// <summary>
        /// Static, so one handler gets the ids and counts from every plant's harvest.
        /// </summary>
        public static event Action<List<IdCount>> OnHarvest;

        public float NutrientConsume
        {
            get { return seed.NutrientNeedPerSecond; }
        }

        public int GrowPerfectNutrient
        {
            get { return this.seed.GrowPerfectNutrient; }
        }

        public event Action OnGrowing;

        public bool IsBadSeason
        {
            // True while unripe if the growth rate for the current stage is zero; that stage is
            // the fruit once the body is grown, otherwise the body.
            get { return !this.Riped && (this.HasFruit? (this.IsGrowingFruit ? this.seed.FruitGrowthRatePerSecond == 0 : this.seed.GrowthRatePerSecond == 0) : this.seed.GrowthRatePerSecond == 0); }
        }

        public bool IsGrowingFruit
        {
            get { return this.HasFruit ? this.PlantGrowPercent >= 1 : false; }
        }

        public string PlantName
        {
            get
            {
                return seed.PlantName;
            }
        }

        public string PlantIconPath
        {
            get
            {
                return seed.ItemObject.ItemBase.IconPath;
            }
        }

        public bool Riped
        {
            get { return this.PlantGrowPercent >= 1f && (!this.HasFruit || this.FruitGrowPercent >= 1f); }
        }

        public string PlantModelPath
        {
            get
            {
                // Model is indexed by curModelLevel, which Grow and Deserialize pick from
                // ModelLevel.
                return seed.Model[curModelLevel];
            }
        }

        public float PlantGrowPercent
        {
            get
            {
                return Mathf.Clamp01(currentPlantGrowValue / seed.TotalPoint);
            }
        }

        public float FruitGrowPercent
        {
            get
            {
                if (HasFruit)
                {
                    // Not clamped here; Grow keeps the fruit value within 0..FruitTotalPoint.
                    return currentFruitGrowValue / seed.FruitTotalPoint;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool HasFruit
        {
            // A negative FruitTotalPoint marks a seed without fruit.
            get { return seed.FruitTotalPoint >= 0; }
        }

        public Plant(ItemSeedCmpt seed)
        {
            this.seed = seed;
            this.curModelLevel = 0;
        }

        /// <summary>
        /// Sums the remaining body time and, for fruiting seeds, the remaining fruit time.
        /// </summary>
        public float GetTimeToRipe()
        {
            if (Riped)
            {
                return 0;
            }

            float result = 0;
            result += (seed.TotalPoint - currentPlantGrowValue) / seed.GrowthRatePerSecond;
            if (HasFruit)
            {
                result += (seed.FruitTotalPoint - currentFruitGrowValue) / seed.FruitGrowthRatePerSecond;
            }
            return result;
        }

        public bool Harvest(float extraChange)
        {
            if (!Riped)
            {
                return false;
            }

            var items = new List<ItemObject>();
            // Fruiting seeds drop from the fruit table, others from the harvest table.
            items.AddRange(Module<ItemDropManager>.Self.GetDropItemList(this.HasFruit ? seed.FruitDropId : seed.DropHarvestId));
            // The range starts above 0, so a ratio of 0 never gives the extra drop and 1 always
            // does; 0.25 gives about one chance in four.
            if (UnityEngine.Random.Range(float.Epsilon ,1f) <= extraChange)
            {
                items.AddRange(Module<ItemDropManager>.Self.GetDropItemList(seed.GrowPerfectExtraDrop));
            }
            foreach (var item in items)
            {
                Module<Player>.Self.bag.AddItem(item);
            }
            if (OnHarvest != null)
            {
                var list = new List<IdCount>();
                foreach (var item in items)
                {
                    list.Add(new IdCount(item.ItemDataId, item.Number));
                }
                OnHarvest(list);
            }

            bool result = false;
            if (!HasFruit)
            {
                result = true;
            }
            else
            {
                currentFruitGrowValue = 0;
            }

            return result;
        }

        public void DestroyNotRiped()
        {
            if (Riped)
            {
                return;
            }

            var items = Module<ItemDropManager>.Self.GetDropItemList(seed.DropDestroyId);
            foreach (var item in items)
            {
                Module<Player>.Self.bag.AddItem(item);
            }
        }

        /// <summary>
        /// Index into the ModelLevel thresholds and Model paths; 0 for a new plant.
        /// </summary>
        int curModelLevel;
        public event Action OnModelLevelChange;
        /// <summary>
        /// 返回实际需要的时间
        /// </summary>
        public float Grow(float seconds)
        {
            float result = CalculateGrowSeconds(seconds);

            currentPlantGrowValue = Mathf.Clamp(currentPlantGrowValue, 0, seed.TotalPoint);
            if (HasFruit)
            {
                currentFruitGrowValue = Mathf.Clamp(currentFruitGrowValue, 0, seed.FruitTotalPoint);
            }

            if (OnGrowing != null)
            {
                OnGrowing();
            }

            // Moves to the first later level whose threshold is at least the growth value:
            // thresholds 10, 50, 100 at level 0 with value 60 give level 2. A value above every
            // threshold leaves the level unchanged.
            if ((currentPlantGrowValue > seed.ModelLevel[curModelLevel]) && (curModelLevel < seed.ModelLevel.Length - 1))
            {
                for (int i = curModelLevel + 1; i < seed.ModelLevel.Length; i++)
                {
                    if (currentPlantGrowValue <= seed.ModelLevel[i])
                    {
                        curModelLevel = i;
                        object temp = OnModelLevelChange;
                        if (temp != null)
                        {
                            OnModelLevelChange();
                        }

                        break;
                    }
                }
            }
            
            // Caches the remaining seconds for PlantingBoxUnit.GetTimeToRipe.
            PlantRipedSecond = (seed.TotalPoint - currentPlantGrowValue) / seed.GrowthRatePerSecond;
            if (HasFruit)
            {
                FruitRipedSecond = (seed.FruitTotalPoint - currentFruitGrowValue) / seed.FruitGrowthRatePerSecond;
            }
			return result;
        }

        /// <summary>
        /// Spends seconds on the body first and any leftover on the fruit, returning what is
        /// unused; a zero rate returns all remaining seconds. Example: total 100, value 90, rate 4
        /// and 5 seconds give needSecond 2.5. The body is set to 100 and 2.5 seconds go on to the
        /// fruit, or are returned for a fruitless seed.
        /// </summary>
        private float CalculateGrowSeconds(float second)
        {
            float temp = seed.GrowthRatePerSecond * second + currentPlantGrowValue;
            if (currentPlantGrowValue < seed.TotalPoint)
            {
                if (seed.GrowthRatePerSecond == 0)
                {
                    return second;
                }
                else if (temp < seed.TotalPoint)
                {
                    currentPlantGrowValue = temp;
                    return 0;
                }
                else
                {
                    float needSecond = (seed.TotalPoint - currentPlantGrowValue) / seed.GrowthRatePerSecond;
                    // Adds a second when float rounding leaves the computed time just short of the
                    // total.
                    if(needSecond * seed.GrowthRatePerSecond + currentPlantGrowValue < seed.TotalPoint)
                    {
                        needSecond += 1;
                    }
                    currentPlantGrowValue = seed.TotalPoint;
                    second -= needSecond;
                }
            }

            if (!HasFruit)
            {
                return second;
            }

            if (currentFruitGrowValue < seed.FruitTotalPoint)
            {
                if (seed.FruitGrowthRatePerSecond == 0)
                {
                    return second;
                }
                var temp1 = seed.FruitGrowthRatePerSecond * second + currentFruitGrowValue;
                if (temp1 < seed.FruitTotalPoint)
                {
                    currentFruitGrowValue = temp1;
                    return 0;
                }
                else
                {
                    float needSecond = (seed.FruitTotalPoint - currentFruitGrowValue) / seed.FruitGrowthRatePerSecond;
                    if(needSecond * seed.FruitGrowthRatePerSecond + currentFruitGrowValue < seed.FruitTotalPoint)
                    {
                        needSecond += 1;
                    }
                    currentFruitGrowValue = seed.FruitTotalPoint;
                    second -= needSecond;
                }
            }

            return second;
        }

        /// <summary>
        /// Written in the order Deserialize reads; curModelLevel is not saved but recomputed on
        /// load.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            w.Write(currentPlantGrowValue);
            w.Write(currentFruitGrowValue);
            w.Write(PlantRipedSecond);
            w.Write(FruitRipedSecond);
        }

        public void Deserialize(BinaryReader r)
        {
            currentPlantGrowValue = r.ReadSingle();
            currentFruitGrowValue = r.ReadSingle();
            PlantRipedSecond = r.ReadSingle();
            FruitRipedSecond = r.ReadSingle();

            // Same rule as Grow: the first level whose threshold is at least the loaded value.
            for (int i = 0; i < seed.ModelLevel.Length; ++i)
            {
                if (currentPlantGrowValue <= seed.ModelLevel[i])
                {
                    curModelLevel = i;
                    break;
                }
            }
        }
    }
}
