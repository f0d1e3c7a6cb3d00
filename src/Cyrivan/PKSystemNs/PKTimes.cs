/*
 * Inclusive range of PK counts; Default spans every int, and Zero equals default(PKTimes).
 */
using UnityEngine;
namespace Cyrivan.PKSystemNs
{
	public struct PKTimes
	{
		public int Min;
		public int Max;

		public static readonly PKTimes Default		= new PKTimes{ Min = int.MinValue, Max = int.MaxValue };
		public static readonly PKTimes Zero			= new PKTimes();
	}
}
