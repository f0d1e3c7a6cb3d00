/*
 * One row of the favor grade table; Favor_Range is read as a comma-separated int array.
 */
namespace Cyrivan.FavorSystemNs
{
	public class FavorGradeConfInfo
	{
		[DbReader.DbField ("Favor_Grade_ID", ',')]
		public int Favor_Grade_ID;

		[DbReader.DbField ("Favor_Range", ',')]
		public int[] Favor_Range;

		[DbReader.DbField ("Grade_Name", ',')]
		public int Grade_Name;
	}
}
