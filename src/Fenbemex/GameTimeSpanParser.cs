/*
 * Turns text such as "1.08:00:00" into a GameTimeSpan: Parse splits off an optional day count
 * before the first dot, then hands the rest to ParseHourMinuteSecod and combines the two.
 */
using System;

namespace Fenbemex
{
	/// <summary>
	/// 文字列から GameTimeSpan を作る ("d.hh:mm:ss" / "hh:mm:ss")
	/// </summary>
	public static class GameTimeSpanParser
	{
		// "1.08:00:00" は 1日と8時間、日がなければ "08:00:00"
		public static GameTimeSpan Parse (string str) {
			if (string.IsNullOrEmpty (str)) {
				throw new System.Exception ("error time:" + str);
			}

			int days = 0;
			int dot = str.IndexOf ('.');
			if (dot >= 0) {
				days = int.Parse (str.Substring (0, dot));
				str = str.Substring (dot + 1);
			}

			GameTimeSpan time = ParseHourMinuteSecod (str, ':');
			return new GameTimeSpan (days, time.Hours, time.Minutes, time.Seconds);
		}

		// "14:00:00" を separator で分けて時分秒にする
		public static GameTimeSpan ParseHourMinuteSecod (string str, char separator) {
			if (string.IsNullOrEmpty (str)) {
				throw new System.Exception ("error time:" + str);
			}

			var tempArr = str.Split (separator);
			// Exactly three parts are required, so "08:00" or "1:2:3:4" throw.
			if (tempArr.Length != 3) {
				throw new System.Exception ("error time:" + str);
			}

			// Each part goes through int.Parse, so non-numeric text throws a FormatException.
			return new GameTimeSpan (int.Parse (tempArr [0]), int.Parse (tempArr [1]), int.Parse (tempArr [2]));
		}
	}
}
