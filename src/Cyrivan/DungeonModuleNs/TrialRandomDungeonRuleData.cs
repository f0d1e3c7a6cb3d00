/*
 * Holds one row of trial random dungeon rules, plus a static table of all rows loaded from the
 * local database. LoadDataBase rebuilds the table and maxId. The static getters read that table,
 * so they cannot be used before loading or after ClearData sets it to null. Instances pick monster
 * IDs from their weighted normal and boss lists, and PickOneMonster chooses the list from a spawn
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Cyrivan.DungeonModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    public class TrialRandomDungeonRuleData
    {
        //id, 
        public int id;

        //游戏规则，
        public int gameRule;

        //描述，
        public int desc;

        //本次所有层数（min,max）
        public DoubleInt floorCount;

        //每层最多子场景数（min, max）
        public DoubleInt maxLength;

        //对应的boss房间
        public string bossRoom = "TrialRandomDungeon/OtherRooms/roomcenter";

        //boss房间对应的描述图
        public string descPicPath = string.Empty;

        //常规怪物，
        public List<DoubleInt> normalMonster;

        //boss怪物，
        public List<DoubleInt> bossMonster;

        //常规宝箱，
        public int normalChest;

        //好宝箱，
        public int goodChest;

        //消耗时间，
        public int spendTime;

        //通关奖励，
        public List<IdCount> rewardList;

        //推荐等级，
        public DoubleInt recommendLevel;

        //最多复活次数
        public int reviveMaxCount;

        /// <summary>
        /// Keyed by row id. It is null until LoadDataBase runs and again after ClearData.
        /// </summary>
        public static Dictionary<int, TrialRandomDungeonRuleData> refDataDic;

        /// <summary>
        /// The largest id seen during the last load, or 0 if the table was empty.
        /// </summary>
        public static int maxId;

        /// <summary>
        /// Stores every argument as given; the lists are kept by reference, not copied.
        /// </summary>
        public TrialRandomDungeonRuleData(int id, int gameRule, int desc, DoubleInt floorCount, DoubleInt maxLength,
            string bossRoom, List<DoubleInt> normalMonster, List<DoubleInt> bossMonster,
            int normalChest, int goodChest, int spendTime, List<IdCount> rewardList, DoubleInt recommendLevel, string descPicPath, int reviveMaxCount)
        {
            this.id = id;
            this.gameRule = gameRule;
            this.desc = desc;
            this.floorCount = floorCount;
            this.maxLength = maxLength;
            this.bossRoom = bossRoom;
            this.normalMonster = normalMonster;
            this.bossMonster = bossMonster;
            this.normalChest = normalChest;
            this.goodChest = goodChest;
            this.spendTime = spendTime;
            this.rewardList = rewardList;
            this.recommendLevel = recommendLevel;
            this.descPicPath = descPicPath;
            this.reviveMaxCount = reviveMaxCount;
        }

        #region RefDB
        public static void LoadDataBase()
        {
            maxId = 0;
            // A reload replaces the dictionary rather than clearing it, so all earlier rows are
            // dropped.
            refDataDic = new Dictionary<int, TrialRandomDungeonRuleData>();
            var reader = LocalDb.cur.ReadFullTable("Trial_Dungeon");

            while (reader.Read())
            {
                int id = reader.GetInt32(reader.GetOrdinal("id"));
                int desc = reader.GetInt32(reader.GetOrdinal("description"));
                int gameRule = reader.GetInt32(reader.GetOrdinal("game_rules"));

                DoubleInt floorCount = DoubleInt.ParseDoubleId(reader.GetString(reader.GetOrdinal("max_layer")));
                DoubleInt maxLength = DoubleInt.ParseDoubleId(reader.GetString(reader.GetOrdinal("max_room")));
                string bossRoom = reader.GetString(reader.GetOrdinal("boss_room"));

                List<DoubleInt> normalMonster = DoubleInt.GetDoubleIntList(reader.GetString(reader.GetOrdinal("little_monsterId")));
                List<DoubleInt> bossMonster = DoubleInt.GetDoubleIntList(reader.GetString(reader.GetOrdinal("boss_Id")));

                int normalChest = reader.GetInt32(reader.GetOrdinal("common_chestId"));
                int goodChest = reader.GetInt32(reader.GetOrdinal("best_chestId"));
                int spendTime = reader.GetInt32(reader.GetOrdinal("spend_time"));

                string rewardListStr = reader.GetString(reader.GetOrdinal("reward"));
                List<IdCount> rewardList = IdCount.GetIdCountList(rewardListStr);

                string recommendLevelStr = reader.GetString(reader.GetOrdinal("grade"));
                DoubleInt recommendLevel = DoubleInt.ParseDoubleId(recommendLevelStr);

                string descPicPath = reader.GetString(reader.GetOrdinal("picture"));
                int reviveMaxCount = reader.GetInt32(reader.GetOrdinal("life"));

                // Dictionary.Add throws on a repeated id. Duplicate ids in the table therefore
                // stop the load partway, and the rows added before that remain.
                refDataDic.Add(id, new TrialRandomDungeonRuleData(id, gameRule, desc, floorCount, maxLength, bossRoom, normalMonster, bossMonster,
                    normalChest, goodChest, spendTime, rewardList, recommendLevel, descPicPath, reviveMaxCount));

                if (id > maxId) maxId = id;
            }
        }

        public static void ClearData()
        {
            refDataDic = null;
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public static TrialRandomDungeonRuleData GetRefData(int id)
        {
            if (refDataDic.ContainsKey(id))
                return refDataDic[id];
                return null;
        }

        public static List<TrialRandomDungeonRuleData> GetAllRefData()
        {
            // Builds a new list on each call. The order follows the dictionary's enumeration,
            // which is not guaranteed to match id order.
            return refDataDic.Values.ToList();
        }

        public static int GetNeedTime(int id)
        {
            // Returns -1 for an unknown id, so a missing row can be told apart from a real time.
            if (refDataDic.ContainsKey(id))
            {
                return refDataDic[id].spendTime;
            }

            return -1;
        }

        /// <summary>
        /// Weighted pick: each DoubleInt holds a monster id in id0 and its weight in id1.
        /// Random.Range with ints excludes the upper bound, so the roll falls in 0..Sum-1. Example
        /// with weights 3 and 1: Sum is 4. Rolls 0 to 2 return the first id; roll 3 has 3
        /// subtracted, leaving 0, and returns the second id.
        /// </summary>
        public int PickOneNormalMonster()
        {
            // The sum is recomputed on every call, so changes to the list take effect at once.
            int Sum = normalMonster.Select(it => it.id1).Sum();
            int number = UnityEngine.Random.Range(0, Sum);
            foreach (DoubleInt doubleInt in normalMonster)
            {
                if (number < doubleInt.id1)
                    return doubleInt.id0;
                else
                    number -= doubleInt.id1;
            }
            // Reached only when no weight catches the roll, for example when all weights are zero;
            // it then picks uniformly. The list must not be empty.
            return normalMonster[UnityEngine.Random.Range(0, normalMonster.Count)].id0;
        }
        /// <summary>
        /// The same weighted pick as PickOneNormalMonster, applied to bossMonster.
        /// </summary>
        public int PickOneBossMonster()
        {
            int Sum = bossMonster.Select(it => it.id1).Sum();
            int number = UnityEngine.Random.Range(0, Sum);
            foreach (DoubleInt doubleInt in bossMonster)
            {
                if (number < doubleInt.id1)
                    return doubleInt.id0;
                else
                    number -= doubleInt.id1;
            }
            return bossMonster[UnityEngine.Random.Range(0, bossMonster.Count)].id0;
        }
        public int PickOneMonster(string type)
        {
            switch (type)
            {
                case "NormalEnemy": return PickOneNormalMonster();
                case "UltimateBOSS": return PickOneBossMonster();
            }
            // Any other type, null included, yields -1.
            return -1;
        }
        #endregion
    }
}
