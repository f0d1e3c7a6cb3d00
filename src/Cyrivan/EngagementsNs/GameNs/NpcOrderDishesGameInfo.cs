/*
 * Describes one NPC food group row and draws random values from it. The tag pickers choose one
 * entry uniformly from the like or dislike arrays. The game mode is drawn by building a new
 * RandomResult from gameModeRatio on every call, which parses "target,chance" pairs and makes a
 * weighted pick.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Cyrivan.EngagementsNs.GameNs
{
	public class NpcOrderDishesGameInfo
	{
		[DbReader.DbField("Food_GroupID", ',')]
		public int infoID;

		/// <summary>
		/// Each entry is a "target,chance" pair that RandomResult splits on the comma, for example
		/// "2,0.25".
		/// </summary>
		[DbReader.DbField("Food_GameMode",';')]
		public string[] gameModeRatio;

		[DbReader.DbField("LikeFood_Tag",',')]
		public int[] likeFoodTag;

		[DbReader.DbField("DislikeFood_Tag", ',')]
		public int[] dislikeFoodTag;

		[DbReader.DbField("Food_Maximum", ',')]
		public int foodMaximum;

		[DbReader.DbField("Food_Minimum", ',')]
		public int foodMinimum;


		public int GetRandomLikeFoodTag()
		{
			// The int overload of Random.Range excludes its upper bound, so the index runs from 0
			// to Length - 1.
			return likeFoodTag[UnityEngine.Random.Range(0,likeFoodTag.Length)];
		}

		public int GetRandomDislikeFoodTag()
		{
			return dislikeFoodTag[UnityEngine.Random.Range(0,dislikeFoodTag.Length)];
		}

		public int GetGameMode()
		{
			RandomResult rm = new RandomResult(gameModeRatio);
			return rm.GetRandomResult ();
		}
	}

	public class RandomResult
	{
		private int[] target;
		private float[] chance;

		public RandomResult(string[] config)
		{
			target = new int[config.Length];
			chance = new float[config.Length];
			for (int i = 0; i < config.Length; i++) 
			{
				string[] temp = config [i].Split(',');
				target [i] = Convert.ToInt32(temp [0], CultureInfo.InvariantCulture);
				chance [i] = Convert.ToSingle(temp [1], CultureInfo.InvariantCulture);
			}
		}

		public int GetRandomResult()
		{
			// Walks the chances cumulatively by subtracting each one from the roll. With chances
			// 0.3 and 0.7 and a roll of 0.5, the first test fails, the roll drops to 0.2 and
			// target[1] is returned. If the chances add up to less than the roll, the loop ends
			// and target[0] is returned instead.
			float randomValue = UnityEngine.Random.Range(0f, 1f);
			for (int i = 0; i < chance.Length; i++) 
			{
				if (randomValue <= chance [i]) 
				{
					return target [i];
				}
				randomValue -= chance [i];
			}
			return target [0];
		}
	}
}
