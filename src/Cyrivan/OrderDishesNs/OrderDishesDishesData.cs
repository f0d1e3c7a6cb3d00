namespace Cyrivan.OrderDishesNs
{
	/// <summary>
	/// A dish of the order-dishes game, a row of the "Food_Dishes" table: its course, name, price
	/// and food tags (split on ','; OrderDishedGameDataLoader drops dishes with a disliked tag).
	/// </summary>
	public class OrderDishesDishesData
	{
		public enum OrderDishesType
		{
			Starter = 0,
			Main = 1,
			Dessert = 2,
			Drink = 3,
		}

		[DbReader.DbField("ID", ',')]
		public int id;
		[DbReader.DbField("Type", ',')]
		public int typeId;
		[DbReader.DbField("Name_ID", ',')]
		public int nameId;
		[DbReader.DbField("Price", ',')]
		public int price;
		[DbReader.DbField("FoodTag", ',')]
		public int[] foodTag;

		public OrderDishesType type
		{
			get { return (OrderDishesType)typeId; }
		}
	}
}
