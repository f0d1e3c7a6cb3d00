/*
 * Holds one row read by DbReader, pairing a food tag ID with the text ID used as that tag's
 * display name.
 */
using UnityEngine;

namespace Cyrivan.EngagementsNs.GameNs
{
	public class DishesTagDialog
	{
		[DbReader.DbField("FoodTag_ID",',')]
		public int tagID;

		[DbReader.DbField("FoodTag_Name",',')]
		public int tagNameId;
	}
}
