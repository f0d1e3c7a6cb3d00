/*
 * Represents a point in game time as a tick count from zero, with every calendar rule (months per
 * year, month lengths, ticks per unit) read from GameDateStandard.Instance. Constructors turn
 * year/month/day and time-of-day values into ticks through DateToTicks and TimeToTicks. The
 * component properties go the other way: GetDatePart divides the tick count down, and
 * GetYMDTimePart places the day within a fixed-length year to find the year, month and day.
 * Arithmetic methods and operators check results against 0..MaxTicks before building a new value,
 * and the Parse methods build values from text such as M/D/Y-H:M:S.
 */
using UnityEngine;
using System;
using Object = System.Object;

namespace Fenbemex
{
	/// <summary>
	/// サバイバルモードの仕様上に当たっている日付システム
	/// 西暦前は対応しない
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.StructLayout (System.Runtime.InteropServices.LayoutKind.Auto)]
	public struct GameDateTime : IComparable, System.Runtime.Serialization.ISerializable ,IFormattable, IConvertible, IComparable<GameDateTime>, IEquatable<GameDateTime> {
		/// <summary>
		/// The two ends of the accepted tick range 0..MaxTicks; arithmetic that would leave this
		/// range throws instead of wrapping.
		/// </summary>
		public static readonly GameDateTime MinValue = new GameDateTime(0);
		public static readonly GameDateTime MaxValue = new GameDateTime(MaxTicks);

		//maxTicks /TicksPerMilliSecond
		const Int64 MaxMillis = 315537897600000;
		/// <summary>
		/// Bounds checked by the long constructor, AddTicks, Subtract, the operators, GetTimePart
		/// and FromBinaryRaw.
		/// </summary>
		const Int64 MinTicks = 0;
		const Int64 MaxTicks = 3155378975999999999;

		[System.Runtime.CompilerServices.MethodImplAttribute (System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		internal extern static long GetSystemTimeAsFileTime ();

		//mask
		private const UInt64 TicksMask = 0x3FFFFFFFFFFFFFFF;
		/// <summary>
		/// Raw stored value. Only the bits kept by TicksMask count as ticks, and every comparison,
		/// hash and component read ignores the top two bits, but ToBinary and serialization return
		/// them unchanged.
		/// </summary>
		private UInt64 dateData;

		/// Constructors
		public GameDateTime (long ticks) {
			// Rejects negative counts and anything past MaxTicks, so the stored value is the tick
			// count itself with the top bits clear.
			if (ticks < MinTicks || ticks > MaxTicks) {
				throw new ArgumentOutOfRangeException ("ticks", "ArgumentOutOfRange_GameDateTimeBadTicks");
			}
			dateData = (UInt64)ticks;
		}

		/// <summary>
		/// Stores the bits as given with no range check, so callers such as AddTicks, AddMonths,
		/// Subtract and FromBinaryRaw validate first.
		/// </summary>
		private GameDateTime (UInt64 dateData) {
			this.dateData = dateData;
		}

		/// <summary>
		/// DateToTicks throws ArgumentOutOfRangeException for a year outside 1..9999, a month
		/// outside the standard's range, or a day past that month's length; the time of day is
		/// zero.
		/// </summary>
		public GameDateTime (int year, int month, int day) {
			dateData = (UInt64)DateToTicks (year, month, day);
		}

		/// <summary>
		/// Date and time parts are validated separately by their helpers and their tick counts
		/// summed.
		/// </summary>
		public GameDateTime (int year, int month, int day, int hour, int minute, int second) {
			dateData = (UInt64)(DateToTicks (year, month, day) + TimeToTicks (hour, minute, second));
		}

		public GameDateTime (int year, int month, int day, int hour, int minute, int second, int millisecond) {
			Int64 ticks = DateToTicks (year, month, day) + TimeToTicks (hour, minute, second);

			// Milliseconds must lie in 0..MillisPerSecond-1; after they are added, the total is
			// checked once more against the tick range.
			if (millisecond < 0 || millisecond >= GameDateStandard.Instance.MillisPerSecond) {
				throw new ArgumentOutOfRangeException ("millisecond", string.Format (
					System.Globalization.CultureInfo.CurrentCulture, "ArgumentOutOfRange_Range"));
			}
			ticks += millisecond * GameDateStandard.Instance.TicksPerMillisecond;

			if (ticks < MinTicks || ticks > MaxTicks) {
				throw new ArgumentException ("Arg_GameDateTimeRange");
			}
			dateData = (UInt64)ticks;
		}

		// 内部時間
		private Int64 InternalTicks {
			get {
				return (Int64)(dateData & TicksMask);
			}
		}

		/// <summary>
		/// Static form of InternalTicks, used by GetTimePart on a bare value that is not yet a
		/// struct.
		/// </summary>
		private static Int64 GetInternalTicks (UInt64 dateData) {
			return (Int64)(dateData & TicksMask);
		}

		// 年
		public int Year {
			get {
				return GetDatePart (TimePart.Year, InternalTicks);
			}
		}

		// 月
		public int Month {
			get {
				return GetDatePart (TimePart.Month, InternalTicks);
			}
		}

		// 日
		public int Day {
			get {
				return GetDatePart (TimePart.Day, InternalTicks);
			}
		}

		// 週
		public int DayOfWeek {
			get {
				return GetDatePart (TimePart.DayOfWeek, InternalTicks);
			}
		}

		// 年始
		public int DayOfYear {
			get {
				return GetDatePart (TimePart.DayOfYear, InternalTicks);
			}
		}

		// 世界始
		public int DayOfWorld {
			// 1-based count of days since tick zero, so the first day stored is day 1.
			get {
				return GetDatePart (TimePart.DayOfWorld, InternalTicks);
			}
		}

		// 時
		public int Hour {
			get {
				return GetDatePart (TimePart.Hour, InternalTicks);
			}
		}

		// 分
		public int Minute {
			get {
				return GetDatePart (TimePart.Minute, InternalTicks);
			}
		}

		// 秒
		public int Second {
			get {
				return GetDatePart (TimePart.Second, InternalTicks);
			}
		}

		// ミリ秒
		public int Millisecond {
			get {
				return GetDatePart (TimePart.Millisecond, InternalTicks);
			}
		}

		// 時間
		public GameTimeSpan TimeOfDay {
			// Ticks elapsed since the start of the current day, as a span; the modulo drops the
			// whole days.
			get {
				return new GameTimeSpan (InternalTicks % GameDateStandard.Instance.TicksPerDay);
			}
		}

		// 時間単位
		public Int64 Ticks {
			get {
				return InternalTicks;
			}
		}

		/// <summary>
		/// Orders by masked ticks only and returns -1, 0 or 1.
		/// </summary>
		public static int Compare (GameDateTime t1, GameDateTime t2) {
			Int64 ticks1 = t1.InternalTicks;
			Int64 ticks2 = t2.InternalTicks;
			if (ticks1 > ticks2) {
				return 1;
			}
			if (ticks1 < ticks2) {
				return -1;
			}
			return 0;
		}

		// 何日来の月があるか
		public static int DaysInMonth (int month) {
			// Month is 1-based. DaysToMonth holds cumulative day counts, so a month's length is
			// the difference of adjacent entries; every year uses the same table, so no year is
			// needed.
			if (month < 1 || month > GameDateStandard.Instance.MonthPerYear) {
				throw new ArgumentOutOfRangeException ("month", "ArgumentOutOfRange_Month");
			}

			int[] days = GameDateStandard.Instance.DaysToMonth;
			return days [month] - days [month - 1];
		}

		// GameDateTime用比較関数
		public static bool Equals (GameDateTime t1, GameDateTime t2) {
			return t1.InternalTicks == t2.InternalTicks;
		}

		// ビットデータから生成
		public static GameDateTime FromBinary (Int64 dateData) {
			// Accepts what ToBinary produced, upper bits included, after FromBinaryRaw checks the
			// masked tick part.
			return FromBinaryRaw (dateData);
		}

		// 何分/時間... 後の時間を加算
		public GameDateTime Add (GameTimeSpan value) {
			// Span ticks may be negative, moving the date backwards; AddTicks enforces the range.
			return AddTicks (value.Ticks);
		}

		/// <summary>
		/// 日数計算
		/// </summary>
		public GameDateTime AddDays (double value) {
			// The fractional Add* methods scale the value by the standard's milliseconds per unit
			// and round to whole milliseconds in the private Add before converting to ticks.
			return Add (value, GameDateStandard.Instance.MillisPerDay);
		}

		/// <summary>
		/// 時間計算
		/// </summary>
		public GameDateTime AddHours (double value) {
			return Add (value, GameDateStandard.Instance.MillisPerHour);
		}

		/// <summary>
		/// 秒数計算
		/// </summary>
		public GameDateTime AddMilliseconds (double value) {
			return Add (value, 1);
		}

		/// <summary>
		/// 分数計算
		/// </summary>
		public GameDateTime AddMinutes (double value) {
			return Add (value, GameDateStandard.Instance.MillisPerMinute);
		}

		/// <summary>
		/// 日付計算
		/// </summary>
		public GameDateTime AddMonths (int addMonth) {
			// The shift is limited to ±MaxMonth before any calendar work.
			if (addMonth < -GameDateStandard.Instance.MaxMonth || addMonth > GameDateStandard.Instance.MaxMonth) {
				throw new ArgumentOutOfRangeException ("months", "ArgumentOutOfRange_GameDateTimeBadMonths");
			}

			int year = GetDatePart (TimePart.Year, InternalTicks);
			int month = GetDatePart (TimePart.Month, InternalTicks);
			int day = GetDatePart (TimePart.Day, InternalTicks);

			// Works on a zero-based month count so division yields the year carry; with twelve
			// months per year, month 3 plus 10 gives totalMonths 12, so month becomes 1 and the
			// year advances by 1.
			int totalMonths = (month - 1) + addMonth;
			int monthPerYear = GameDateStandard.Instance.MonthPerYear;
			long ticksPerDay = GameDateStandard.Instance.TicksPerDay;

			if (totalMonths >= 0) {
				month = totalMonths % monthPerYear + 1;
				year += totalMonths / monthPerYear;
			} else {
				// Negative totals need floor-style arithmetic because C# integer division
				// truncates toward zero: with twelve months, month 1 plus -1 gives totalMonths -1,
				// so month = 12 + 0 = 12 and year += (-1 - 11) / 12 = -1.
				month = monthPerYear + (totalMonths + 1) % monthPerYear;
				year += (totalMonths - (monthPerYear - 1)) / monthPerYear;
			}

			// The resulting year must stay in 1..9999, the same limit DateToTicks applies.
			if (year < 1 || year > 9999) {
				throw new ArgumentOutOfRangeException ("months", "ArgumentOutOfRange_DateArithmetic");
			}

			// A day past the end of the target month is clamped to its last day rather than
			// rolling into the next month.
			int days = DaysInMonth (month);
			if (day > days) {
				day = days;
			}
			// Adds back the original time of day so only the date changes.
			return new GameDateTime ((UInt64)(DateToTicks (year, month, day) + InternalTicks % ticksPerDay));
		}

		// 秒数計算
		public GameDateTime AddSeconds (double value) {
			return Add (value, GameDateStandard.Instance.MillisPerSecond);
		}

		// 世界単位
		public GameDateTime AddTicks (Int64 value) {
			Int64 ticks = InternalTicks;
			// Both bounds are written as differences from the current ticks so the check itself
			// cannot overflow Int64; the sum must stay in 0..MaxTicks.
			if (value > MaxTicks - ticks || value < -ticks) {
				throw new ArgumentOutOfRangeException ("value", "ArgumentOutOfRange_DateArithmetic");
			}
			return new GameDateTime ((UInt64)(ticks + value));
		}

		/// <summary>
		/// 年数計算
		/// </summary>
		public GameDateTime AddYears (int value) {
			int max = GameDateStandard.Instance.MaxYear;
			if (value < -max || value > max) {
				throw new ArgumentOutOfRangeException ("years", "ArgumentOutOfRange_GameDateTimeBadYears");
			}
			// Years become months and go through AddMonths, so day clamping and the 1..9999 year
			// check apply here too.
			return AddMonths (value * GameDateStandard.Instance.MonthPerYear);
		}

		// このインスタンスと指定した GameDateTime の時間値の差が返されます
		public GameTimeSpan Subtract (GameDateTime value) {
			// No range check: the span is negative when value is later than this instance.
			return new GameTimeSpan (InternalTicks - value.InternalTicks);
		}

		// dateTime から指定した TimeSpan を減算して、新しい DateTime オブジェクトを作成
		public GameDateTime Subtract (GameTimeSpan value) {
			Int64 ticks = InternalTicks;
			Int64 valueTicks = value.Ticks;
			// ticks < valueTicks catches results below zero, and (ticks - MaxTicks) > valueTicks
			// catches a negative span pushing the result past MaxTicks.
			if (ticks < valueTicks || (ticks - MaxTicks) > valueTicks) {
				throw new ArgumentOutOfRangeException ("value", "ArgumentOutOfRange_DateArithmetic");
			}
			return new GameDateTime ((UInt64)(ticks - valueTicks));
		}

		/// <summary>
		/// ビットデータにする
		/// </summary>
		public Int64 ToBinary () {
			// Returns the raw stored bits, top two included, so FromBinary restores the same
			// value.
			return (Int64)dateData;
		}

		public int CompareTo (object value) {
			// A null argument sorts before every value; any other non-GameDateTime throws.
			if (value == null) {
				return 1;
			}
			if (!(value is GameDateTime)) {
				throw new ArgumentException ("Arg_MustBeGameDateTime");
			}
			Int64 ticks = ((GameDateTime)value).InternalTicks;
			Int64 ticks1 = InternalTicks;
			if (ticks1 > ticks) {
				return 1;
			}
			if (ticks1 < ticks) {
				return -1;
			}
			return 0;
		}

		public int CompareTo (GameDateTime value) {
			Int64 ticks = value.InternalTicks;
			Int64 ticks1 = InternalTicks;
			if (ticks1 > ticks) {
				return 1;
			}
			if (ticks1 < ticks) {
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// 値が同じか比較
		/// </summary>
		public override bool Equals (object value) {
			return value is GameDateTime && InternalTicks == ((GameDateTime)value).InternalTicks;
		}

		public bool Equals (GameDateTime value) {
			return InternalTicks == value.InternalTicks;
		}

		// 内部値から作る
		internal static GameDateTime FromBinaryRaw (Int64 dateData) {
			// Only the masked part is range-checked, yet the full value with its upper bits is
			// stored, matching what ToBinary returns.
			Int64 ticks = dateData & ((Int64)TicksMask);
			if (ticks < MinTicks || ticks > MaxTicks) {
				throw new ArgumentException ("Argument_GameDateTimeBadBinaryData", "dateData");
			}
			return new GameDateTime ((UInt64)dateData);
		}

		// 同じ
		private GameDateTime Add (double value, int scale) {
			// Rounds half away from zero to whole milliseconds: AddMilliseconds(2.5) gives 3 and
			// AddMilliseconds(-2.5) gives -3. The result must lie strictly inside ±MaxMillis, and
			// AddTicks then checks the final tick range.
			Int64 millis = (Int64)(value * scale + (value >= 0 ? 0.5 : -0.5));
			if (millis <= -MaxMillis || millis >= MaxMillis) {
				throw new ArgumentOutOfRangeException ("value", "ArgumentOutOfRange_AddValue");
			}
			return AddTicks (millis * GameDateStandard.Instance.TicksPerMillisecond);
		}

		// 値から時間へ
		private static Int64 DateToTicks (int year, int month, int day) {
			// Year, month and day are validated together; any failure falls through to the single
			// exception below, whose message carries all three values.
			if (year >= 1 && year <= 9999 && month >= 1 && month <= GameDateStandard.Instance.MonthPerYear) {
				int[] days = GameDateStandard.Instance.DaysToMonth;
				if (day >= 1 && day <= days[month] - days[month - 1]) {
					Int64 y = year - 1;
					month--;
					Int64 deltaDay = day - 1;
					// Every year has DayPerYear days, so the day index is whole years times that
					// count plus the cumulative days before the month plus the zero-based day.
					var n = y * GameDateStandard.Instance.DayPerYear + days[month] + deltaDay;
					return n * GameDateStandard.Instance.TicksPerDay;
				}
			}
			throw new ArgumentOutOfRangeException (null, String.Format ("ArgumentOutOfRange_BadYearMonthDay [year:{0} month:{1} day:{2}]", year, month, day));
		}

		// 時間値
		private static Int64 TimeToTicks (int hour, int minute, int second) {
			// Each component must be non-negative and below its unit count (hour below HourPerDay
			// and so on); the total in seconds is then also held to the GameTimeSpan second
			// limits.
			int hourPerDay = GameDateStandard.Instance.HourPerDay;
			int minutePerHour = GameDateStandard.Instance.MinutePerHour;
			int secondPerMinute = GameDateStandard.Instance.SecondPerMinute;
			long ticksPerSecond = GameDateStandard.Instance.TicksPerSecond;
			// TotalSecondsは11,990,400,000 
			// このチェックはSystem.TimeSpanに依存
			if (hour >= 0 && hour < hourPerDay && minute >= 0 && minute < minutePerHour && second >= 0 &&
				second < secondPerMinute) {
				Int64 totalSeconds = hour * (secondPerMinute * minutePerHour) +
					minute * secondPerMinute + second;
				if (totalSeconds > GameTimeSpan.MaxSeconds || totalSeconds < GameTimeSpan.MinSeconds) {
					throw new ArgumentOutOfRangeException (null, "Overflow_TimeSpanTooLong");
				}
				return totalSeconds * ticksPerSecond;
			}
			throw new ArgumentOutOfRangeException (null, "ArgumentOutOfRange_BadHourMinuteSecond");
		}

		// 時間単位から指定した時間部を返す
		private static int GetDatePart (TimePart part, Int64 InternalTicks) {
			// Time components are the tick count divided by the unit's ticks and reduced modulo
			// the next larger unit, e.g. Minute is whole minutes modulo MinutePerHour.
			switch (part) {
			case TimePart.Millisecond:
				return (int)((InternalTicks / GameDateStandard.Instance.TicksPerMillisecond) % GameDateStandard.Instance.MillisPerSecond);
			case TimePart.Second:
				return (int)((InternalTicks / GameDateStandard.Instance.TicksPerSecond) % GameDateStandard.Instance.SecondPerMinute);
			case TimePart.Minute:
				return (int)((InternalTicks / GameDateStandard.Instance.TicksPerMinute) % GameDateStandard.Instance.MinutePerHour);
			case TimePart.Hour:
				return (int)((InternalTicks / GameDateStandard.Instance.TicksPerHour) % GameDateStandard.Instance.HourPerDay);
			case TimePart.DayOfWeek:
				// The day index is shifted by one before the modulo, so day zero of the world
				// gives 1 rather than 0.
				return (int)((InternalTicks / GameDateStandard.Instance.TicksPerDay + 1) % GameDateStandard.Instance.DayPerWeek);
			default:
				// Year, month, day and day-of-year are all derived from the 1-based day-of-world
				// number.
				int DayOfWorld = (int)(InternalTicks / GameDateStandard.Instance.TicksPerDay) + 1;
				return GetYMDTimePart(part, DayOfWorld);
			}
		}

		/// <summary>
		/// エディタのデフォルト文字表示用
		/// </summary>
		public override string ToString ()
		{
			// Formats as M/D/YYYY with hour and two-digit minute and second; hours above 12 are
			// reduced by 12 and tagged PM, while every hour up to 12 keeps its value and is tagged
			// AM.
			return Hour <= 12
				? string.Format ("{0}/{1}/{2:0000} {3}:{4:00}:{5:00} {6}", Month, Day, Year, Hour, Minute, Second, "AM")
				: string.Format ("{0}/{1}/{2:0000} {3}:{4:00}:{5:00} {6}", Month, Day, Year, Hour - 12, Minute, Second, "PM");
		}

		// GameDateTimeとGameTimeSpanの演算用
		public static GameDateTime operator + (GameDateTime d, GameTimeSpan t) {
			Int64 ticks = d.InternalTicks;
			Int64 valueTicks = t.Ticks;
			// Same overflow-proof range check as AddTicks, with parameter name t; the public long
			// constructor then checks the range again.
			if (valueTicks > MaxTicks - ticks || valueTicks < -ticks) {
				throw new ArgumentOutOfRangeException ("t", "Overflow_DateArithmetic");
			}
			return new GameDateTime (ticks + valueTicks);
		}

		// GameDateTimeとGameTimeSpanの演算用
		public static GameDateTime operator - (GameDateTime d, GameTimeSpan t) {
			Int64 ticks = d.InternalTicks;
			Int64 valueTicks = t.Ticks;
			// Mirrors Subtract(GameTimeSpan): rejects results below zero or above MaxTicks.
			if (ticks < valueTicks || (ticks - MaxTicks) > valueTicks) {
				throw new ArgumentOutOfRangeException ("t", "Overflow_DateArithmetic");
			}
			return new GameDateTime (ticks - valueTicks);
		}

		// GameDateTimeとGameTimeSpanの演算用
		public static GameTimeSpan operator - (GameDateTime d1, GameDateTime d2) {
			// Unchecked difference of masked ticks; negative when d2 is later.
			return new GameTimeSpan (d1.InternalTicks - d2.InternalTicks);
		}

		/// <summary>
		/// GameDateTime用演算
		/// </summary>
		public static bool operator == (GameDateTime d1, GameDateTime d2) {
			return d1.InternalTicks == d2.InternalTicks;
		}

		/// <summary>
		/// GameDateTime用演算
		/// </summary>
		public static bool operator != (GameDateTime d1, GameDateTime d2) {
			return d1.InternalTicks != d2.InternalTicks;
		}

		/// <summary>
		/// GameDateTime用演算
		/// </summary>
		public static bool operator < (GameDateTime t1, GameDateTime t2) {
			return t1.InternalTicks < t2.InternalTicks;
		}

		/// <summary>
		/// GameDateTime用演算
		/// </summary>
		public static bool operator <= (GameDateTime t1, GameDateTime t2) {
			return t1.InternalTicks <= t2.InternalTicks;
		}

		/// <summary>
		/// GameDateTime用演算
		/// </summary>
		public static bool operator > (GameDateTime t1, GameDateTime t2) {
			return t1.InternalTicks > t2.InternalTicks;
		}

		/// <summary>
		/// GameDateTime用演算
		/// </summary>
		public static bool operator >= (GameDateTime t1, GameDateTime t2) {
			return t1.InternalTicks >= t2.InternalTicks;
		}

		// GetTicksからHashCode生成
		public override int GetHashCode () {
			Int64 ticks = InternalTicks;
			// Folds the 64-bit masked tick count into 32 bits by XOR of its low and high halves,
			// so values that compare equal hash equally whatever their top bits.
			return (int)ticks ^ (int)(ticks >> 32);
		}

		public TypeCode GetTypeCode () {
			return TypeCode.Object;
		}

		string IFormattable.ToString (string format, IFormatProvider formatProvider) {
			return string.Empty;
		}

		string IConvertible.ToString (IFormatProvider provider) {
			return string.Empty;
		}

		// 内部使用のため、コンバートに失敗した時判定用
		bool IConvertible.ToBoolean (IFormatProvider provider) {
			// Each of these IConvertible conversions to primitive types throws
			// InvalidCastException, so calls such as Convert.ToInt32 on this type fail.
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Boolean"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		char IConvertible.ToChar (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Char"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		sbyte IConvertible.ToSByte (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "SByte"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		byte IConvertible.ToByte (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Byte"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		short IConvertible.ToInt16 (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Int16"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		ushort IConvertible.ToUInt16 (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "UInt16"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		int IConvertible.ToInt32 (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Int32"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		uint IConvertible.ToUInt32 (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "UInt32"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		long IConvertible.ToInt64 (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Int64"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		ulong IConvertible.ToUInt64 (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "UInt64"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		float IConvertible.ToSingle (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Single"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		double IConvertible.ToDouble (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Double"));
		}

		// 内部使用のため、コンバートに失敗した時判定用
		decimal IConvertible.ToDecimal (IFormatProvider provider) {
			throw new InvalidCastException (
				string.Format (System.Globalization.CultureInfo.CurrentCulture,
					"InvalidCast_FromTo", "GameDateTime", "Decimal"));
		}

		DateTime IConvertible.ToDateTime (IFormatProvider provider) {
			// Builds a System.DateTime from the raw stored bits used directly as its tick count,
			// with no conversion of units.
			return new DateTime ((Int64)dateData);
		}

		// 内部使用のため、特にnullを返してデバッグ(返さないとコンパイルエラー)
		Object IConvertible.ToType (Type type, IFormatProvider provider) {
			return null;
		}

		// シリアライズ化用 
		void System.Runtime.Serialization.ISerializable.GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			// Writes the masked tick count under "ticks" and the raw bits under "dateData".
			if (info == null) {
				throw new ArgumentNullException ("info");
			}

			info.AddValue ("ticks", InternalTicks);
			info.AddValue ("dateData", dateData);
		}

		//世界単位から時間部を返す
		public static int GetTimePart (TimePart part, Int64 ticks) {
			// Lets callers read a component from a bare tick count, range-checked the same way as
			// the long constructor.
			if (ticks < MinTicks || ticks > MaxTicks) {
				throw new ArgumentOutOfRangeException ("ticks", "ArgumentOutOfRange_GameDateTimeBadTicks");
			}
			UInt64 dateData = (UInt64)ticks;
			return GetDatePart (part, GetInternalTicks (dateData));
		}

		// 世界単位からY,M,Dの時間部計算
		public static int GetYMDTimePart(TimePart part, int dayOfWorld) {
			int daysPerYear = GameDateStandard.Instance.DayPerYear;
			int[] daysToMonth = GameDateStandard.Instance.DaysToMonth;

			// world is the zero-based year index and dayOfYear the 1-based day within it; with 360
			// days per year, day-of-world 361 gives world 1 and dayOfYear 1, i.e. the first day of
			// year 2.
			int world = (dayOfWorld - 1) / daysPerYear; //世界初年度開始
			int dayOfYear = dayOfWorld - world * daysPerYear; //世界初年度開始
			switch (part) {
			case TimePart.Year:
				return world + 1;
			case TimePart.Month:
				int i = 1;
				// Finds the first month whose cumulative end reaches dayOfYear; if none does, i
				// stops at the table length.
				for (; i < daysToMonth.Length; i++) {
					if (dayOfYear <= daysToMonth [i]) {
						break;
					}
				}
				return i;
			case TimePart.Day:
				int j = 1;
				for (; j < daysToMonth.Length; j++) {
					if (dayOfYear <= daysToMonth [j]) {
						break;
					}
				}
				// Day is the offset past the previous month's cumulative total, never less than 1.
				return Math.Max (dayOfYear - daysToMonth [j - 1], 1);
			case TimePart.DayOfYear:
				return dayOfYear;
			case TimePart.DayOfWorld:
				return dayOfWorld;
			default:
				// Any other part, such as an hour passed directly to this public method, logs an
				// error and returns 0.
				Debug.LogError("TimePart error!");
				return 0;
			}
		}

		/// <summary>
		/// Expects exactly one '-' between a date part and a time part, e.g. 3/15/2-10:30:00; null,
		/// empty or any other number of dashes throws.
		/// </summary>
		public static GameDateTime ParseFullTime(string str) {
			if (string.IsNullOrEmpty (str)) {
				throw new System.Exception ("error time:" + str);
			}

			var tempArr = str.Split (new char[] { '-' });
			if (tempArr.Length != 2) {
				throw new System.Exception ("error time:" + str);
			}

			var first = ParseYearMonthDay (tempArr [0]);
			var second = ParseHourMinuteSecod (tempArr [1]);

			// The time is parsed as a value on day 1/1/1; subtracting MinValue turns it into a
			// span from tick zero, which is added to the parsed date.
			return first + (second - GameDateTime.MinValue);
		}

		public static GameDateTime ParseYearMonthDay(string str) {
			if (string.IsNullOrEmpty (str)) {
				throw new System.Exception ("error time:" + str);
			}

			int year = 1, month = 1, day = 1;
			// "M/D" keeps year 1 and "M/D/Y" sets all three; any other number of parts leaves the
			// defaults and yields 1/1/1. Non-numeric parts make int.Parse throw, and DateToTicks
			// rejects out-of-range values.
			var tempArr = str.Split (new char[] { '/' });
			// 年が含まれてない場合は最初の年を前提

			switch (tempArr.Length) {
			case 2:
				month = int.Parse (tempArr [0]);
				day = int.Parse (tempArr [1]);
				break;
			case 3:
				month = int.Parse (tempArr [0]);
				day = int.Parse (tempArr [1]);
				year = int.Parse (tempArr [2]);
				break;
			}

			return new GameDateTime (year, month, day);
		}

		public static GameDateTime ParseHourMinuteSecod(string str) {
			if (string.IsNullOrEmpty (str)) {
				throw new System.Exception ("error time:" + str);
			}

			// Requires exactly H:M:S; the six-argument constructor validates the component ranges.
			var tempArr = str.Split (new char[] { ':' });

			if (tempArr.Length != 3) {
				throw new System.Exception("error time:" + str);
			}

			var hour = int.Parse (tempArr [0]);
			var minute = int.Parse (tempArr [1]);
			var second = int.Parse (tempArr [2]);

			return new GameDateTime (1, 1, 1, hour, minute, second);
		}
	}
}
