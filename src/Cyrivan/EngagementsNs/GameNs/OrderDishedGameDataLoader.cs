/*
 * Lazily loads the food dialog and food group tables into static lists, then answers lookups and
 * random dish picks from them. Reading either property loads both tables together on first use. An
 * NPC ID is mapped to a food group through the NPC repository's Food_GroupID. That group row
 * supplies the game mode and the disliked tags that filter random dishes. Both GetRandomDishes
 * overloads drop every dish carrying a disliked tag, then draw without replacement, returning
 * fewer dishes when the pool runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.OrderDishesNs;
using Cyrivan.NpcRepositoryNs;

namespace Cyrivan.EngagementsNs.GameNs
{
	public class OrderDishedGameDataLoader
	{
		private static List<DishesTagDialog> tagDialogData = null;
		private static List<NpcOrderDishesGameInfo> npcGameInfo;

		public static List<DishesTagDialog> TagDialogData
		{
			get
			{
				// A null list is the only "not loaded" marker, so LoadData runs once and fills
				// both lists even when only one of them is asked for.
				if(tagDialogData == null)
				{
					LoadData();
				}
				return tagDialogData;
			}
		}
		public static List<NpcOrderDishesGameInfo> NpcGameInfo
		{
			get
			{
				if(npcGameInfo == null)
				{
					LoadData();
				}
				return npcGameInfo;
			}
		}

		private static void LoadData()
		{
            tagDialogData = DbReader.Read<DishesTagDialog>(LocalDb.cur.ReadFullTable("Food_Dialog"));
			npcGameInfo = DbReader.Read<NpcOrderDishesGameInfo>(LocalDb.cur.ReadFullTable("Food_Group"));
		}

		public static int GetGameMode(int npcID) 
		{
			int id = Cyrivan.ModuleNs.Module<NpcRepository>.Self.GetNpcData (npcID).Food_GroupID;
            NpcOrderDishesGameInfo npcInfo = NpcGameInfo.Find(o => o.infoID == id);
			if(npcInfo != null)
			{
				return npcInfo.GetGameMode ();
			}
			// -1 means the NPC's food group has no row in the table.
			return -1;
		}

		public static NpcOrderDishesGameInfo GetNpcOrderInfo(int npcID)
		{
			int id = Cyrivan.ModuleNs.Module<NpcRepository>.Self.GetNpcData (npcID).Food_GroupID;
			return NpcGameInfo.Find(o => o.infoID == id);
		}

        public static int GetFoodTagId(int foodTag)
        {
            DishesTagDialog dishesTag = TagDialogData.Find(o => o.tagID == foodTag);
            if (dishesTag != null)
            {
                return dishesTag.tagNameId;
            }
            // Returns -1 when no row has this tag.
            return -1;
        }

        public static List<OrderDishesDishesData> GetRandomDishes(int actorId, int count, params OrderDishesDishesData.OrderDishesType[] rdCfgs)
		{
			List<OrderDishesDishesData> tempList = new List<OrderDishesDishesData>();
			List<OrderDishesDishesData> result = new List<OrderDishesDishesData>();
			List<int> dislikeList = new List<int>(GetNpcOrderInfo(actorId).dislikeFoodTag);

			for(int i = 0;i < rdCfgs.Length;i++)
			{
				// Pools from every requested type are joined into one list, so count applies
				// across all the types together.
				tempList.AddRange(new List<OrderDishesDishesData>(MiraFen.GetTargetTypeDatas(rdCfgs[i])));
			}

			// Iterates backwards so RemoveAt does not shift entries still to be checked; the break
			// stops at the first disliked tag because the dish is already removed.
			for (int i = tempList.Count - 1;i >= 0; i--) 
			{
				for (int j = 0; j < tempList [i].foodTag.Length; j++) 
				{
					if(dislikeList.Contains(tempList[i].foodTag[j]))
					{
						tempList.RemoveAt(i);
						break;
					}
				}
			}

			// Each draw removes the picked dish, so none is taken twice from the pool. With count
			// 3 and only 2 dishes left after filtering, the result holds 2.
			for (int i = 0; i < count; i++) 
			{
				if(tempList.Count <= 0)
				{
					break;
				}
				int j = UnityEngine.Random.Range(0,tempList.Count);
				result.Add(tempList[j]);
				tempList.RemoveAt(j);
			}

			return result;
		}

		public static List<OrderDishesDishesData> GetRandomDishes(int actorId, params MiraFen.RandomDishesConfig[] rdCfgs)
		{
			List<OrderDishesDishesData> tempList;
			List<OrderDishesDishesData> result = new List<OrderDishesDishesData>();
			List<int> dislikeList = new List<int>(GetNpcOrderInfo(actorId).dislikeFoodTag);

			for (int i = 0; i < rdCfgs.Length; i++) 
			{
				// Each config gets its own pool and its own count. For example, configs {typeA, 2}
				// and {typeB, 1} yield up to two typeA dishes followed by one typeB dish.
				tempList = new List<OrderDishesDishesData>(MiraFen.GetTargetTypeDatas(rdCfgs[i].type));
				for (int k = tempList.Count - 1; k >= 0; k--) 
				{
					for (int l = 0; l < tempList [k].foodTag.Length; l++) 
					{
						if (dislikeList.Contains (tempList [k].foodTag [l])) 
						{
							tempList.RemoveAt (k);
							break;
						}
					}
				}

				for(int j = 0; j < rdCfgs[i].count; j++)
				{
					if(tempList.Count <= 0)
					{
						break;
					}
					int k = UnityEngine.Random.Range(0,tempList.Count);
					result.Add(tempList[k]);
					tempList.RemoveAt(k);
				}
			}

			return result;
		}




	}
}
