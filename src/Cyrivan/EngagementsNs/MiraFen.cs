using System.Collections.Generic;
using Cyrivan.OrderDishesNs;

namespace Cyrivan.EngagementsNs
{
	/// <summary>
	/// The dishes of the restaurant where dates order food (read from "Food_Dishes" on first use),
	/// by course.
	/// </summary>
	public static class MiraFen
	{
		/// <summary>
		/// How many dishes of one course a random order takes.
		/// </summary>
		public struct RandomDishesConfig
		{
			public OrderDishesDishesData.OrderDishesType type;
			public int count;

			public RandomDishesConfig(OrderDishesDishesData.OrderDishesType type, int count)
			{
				this.type = type;
				this.count = count;
			}
		}

		static List<OrderDishesDishesData> dishes;

		public static List<OrderDishesDishesData> GetTargetTypeDatas(OrderDishesDishesData.OrderDishesType type)
		{
			if (dishes == null)
			{
				dishes = DbReader.Read<OrderDishesDishesData>(LocalDb.cur.ReadFullTable("Food_Dishes"));
			}
			return dishes.FindAll(d => d.type == type);
		}
	}
}
