/*
 * Holds a signed length of game time as a raw Int64 tick count, with unit sizes read from
 * GameDateStandard.Instance. Values come from the tick constructor, from components summed in
 * seconds or milliseconds, or from the From* factories, which all round through Interval to whole
 * milliseconds. Component properties divide the ticks back down, Total* properties return
 * fractional amounts, and Add, Subtract and the operators check two's-complement overflow before
 * building a new value. GameDateTime relies on Ticks and the second limits here for its own
 * arithmetic.
 */
using System;
using Object = System.Object;
using UnityEngine;

namespace Fenbemex
{
	//GameTimeSpanを利用
	[Serializable]
	[System.Runtime.InteropServices.ComVisibleAttribute(true)]
	public struct GameTimeSpan : IComparable, IComparable<GameTimeSpan>, IEquatable<GameTimeSpan> {
		/// <summary>
		/// Zero and the two ends of the Int64 range; MinValue cannot be negated, which Duration,
		/// Negate and unary minus check.
		/// </summary>
		public static readonly GameTimeSpan Zero = new GameTimeSpan(0L);
		public static readonly GameTimeSpan MaxValue = new GameTimeSpan(Int64.MaxValue);
		public static readonly GameTimeSpan MinValue = new GameTimeSpan(Int64.MinValue);

		/// <summary>
		/// Limits on totals in seconds and milliseconds, checked before scaling into ticks and used
		/// to clamp TotalMilliseconds.
		/// </summary>
		public const long MaxSeconds = 922337203685L;
		public const long MinSeconds = -922337203685L;
		public const long MaxMilliSeconds = 922337203685477L;
		public const long MinMilliSeconds = -922337203685477L;

		// デフォルトTimeSpanのバックアップから
		private Int64 _ticks;
		/// <summary>
		/// Takes ticks as they are with no range check; any Int64 is a valid span.
		/// </summary>
		public GameTimeSpan(Int64 ticks) {
			_ticks = ticks;
		}

		/// <summary>
		/// Goes through TimeToTicks, so only the total in seconds is bounded, not each component.
		/// </summary>
		public GameTimeSpan(int hours, int minutes, int seconds) {
			_ticks = TimeToTicks(hours, minutes, seconds);
		}
		public GameTimeSpan(int days, int hours, int minutes, int seconds) : this(days, hours, minutes, seconds, 0) { }
		public GameTimeSpan(int days, int hours, int minutes, int seconds, int milliseconds) {
			// minutePerHour here holds MinutePerHour times SecondPerMinute, so it acts as the
			// seconds-per-hour factor; days are multiplied by it and by HourPerDay.
			int minutePerHour = GameDateStandard.Instance.MinutePerHour * GameDateStandard.Instance.SecondPerMinute;
			int secondPerMinute = GameDateStandard.Instance.SecondPerMinute;
			int hourPerDay = GameDateStandard.Instance.HourPerDay;

			Int64 totalMilliSeconds = (
				(Int64)days * minutePerHour * hourPerDay +
				(Int64)hours * minutePerHour +
				(Int64)minutes * secondPerMinute +
				seconds) * GameDateStandard.Instance.MillisPerSecond +
				milliseconds;
			// The bound applies to milliseconds before scaling into ticks; components may be
			// negative or exceed their unit, so 90 minutes is accepted and carried into the total.
			if (totalMilliSeconds > MaxMilliSeconds || totalMilliSeconds < MinMilliSeconds) {
				throw new ArgumentOutOfRangeException(null, "Overflow_TimeSpanTooLong");
			}
			_ticks = totalMilliSeconds * GameDateStandard.Instance.TicksPerMillisecond;
		}

		public Int64 Ticks { get { return _ticks; } }

		// 何日
		public int Days {
			get {
				// Integer division and modulo truncate toward zero, so a negative span yields
				// components that are all zero or negative.
				return (int)(_ticks / GameDateStandard.Instance.TicksPerDay);
			}
		}

		// 何時
		public int Hours {
			get {
				return (int)((_ticks / GameDateStandard.Instance.TicksPerHour) % GameDateStandard.Instance.HourPerDay);
			}
		}

		// ミリ秒
		public int Milliseconds {
			get {
				return (int)((_ticks / GameDateStandard.Instance.TicksPerMillisecond) % GameDateStandard.Instance.MillisPerSecond);
			}
		}

		// 分
		public int Minutes {
			get {
				return (int)((_ticks / GameDateStandard.Instance.TicksPerMinute) % GameDateStandard.Instance.MinutePerHour);
			}
		}

		// 秒
		public int Seconds {
			get {
				return (int)((_ticks / GameDateStandard.Instance.TicksPerSecond) % GameDateStandard.Instance.SecondPerMinute);
			}
		}

		// Totalの日計算
		public double TotalDays {
			get {
				return ((double)_ticks) / (double)GameDateStandard.Instance.TicksPerDay;
			}
		}

		// Totalの時計算
		public double TotalHours {
			get {
				return (double)_ticks / (double)GameDateStandard.Instance.TicksPerHour;
			}
		}

		/// <summary>
		/// Totalのミリ秒
		/// </summary>
		public double TotalMilliseconds {
			get {
				// Only TotalMilliseconds is clamped to the millisecond limits; the other Total*
				// properties return the plain quotient.
				double millis = (double)_ticks / (double)GameDateStandard.Instance.TicksPerMillisecond;
				if (millis > (double)MaxMilliSeconds) {
					return (double)MaxMilliSeconds;
				}
				if (millis < (double)MinMilliSeconds) {
					return (double)MinMilliSeconds;
				}
				return millis;
			}
		}

		/// <summary>
		/// Totalの分
		/// </summary>
		public double TotalMinutes {
			get {
				return (double)_ticks / (double)GameDateStandard.Instance.TicksPerMinute;
			}
		}

		/// <summary>
		/// Totalの秒
		/// </summary>
		public double TotalSeconds {
			get {
				return (double)_ticks / (double)GameDateStandard.Instance.TicksPerSecond;
			}
		}

		/// <summary>
		/// 加算
		/// </summary>
		public GameTimeSpan Add (GameTimeSpan ts) {
			Int64 result = _ticks + ts._ticks;
			// The arithmetic shift by 63 gives each value's sign; overflow happened only if both
			// operands share a sign and the sum's sign differs, e.g. MaxValue plus one tick wraps
			// negative and throws.
			if ((_ticks >> 63 == ts._ticks >> 63) && (_ticks >> 63 != result >> 63)) {
				throw new OverflowException("Overflow_TimeSpanTooLong");
			}
			return new GameTimeSpan(result);
		}

		// 二つのタイムスパンを比較
		public static int Compare (GameTimeSpan t1, GameTimeSpan t2) {
			if (t1._ticks > t2._ticks) {
				return 1;
			}
			if (t1._ticks < t2._ticks) {
				return -1;
			}
			return 0;
		}

		// 値が、タイムスパン、インスタンスであるか判定
		public int CompareTo (Object value) {
			// null sorts before every span; a non-GameTimeSpan argument throws.
			if (value == null) {
				return 1;
			}
			if (!(value is GameTimeSpan)) {
				throw new ArgumentException ("Arg_MustBeTimeSpan");
			}
			Int64 t = ((GameTimeSpan)value)._ticks;
			if (_ticks > t) {
				return 1;
			}
			if (_ticks < t) {
				return -1;
			}
			return 0;
		}

		// 指定したタイムスパンと比較
		public int CompareTo (GameTimeSpan value) {
			Int64 t = value._ticks;
			if (_ticks > t) {
				return 1;
			}
			if (_ticks < t) {
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// 日を指定数に変換
		/// </summary>
		public static GameTimeSpan FromDays (double value)
		{
			return Interval(value, GameDateStandard.Instance.MillisPerDay);
		}

		/// <summary>
		/// 絶対時間
		/// </summary>
		/// <returns></returns>
		public GameTimeSpan Duration () {
			// Int64.MinValue has no positive counterpart in two's complement, so it throws instead
			// of wrapping to itself.
			if (_ticks == MinValue._ticks) {
				throw new OverflowException("Overflow_Duration");
			}
			return new GameTimeSpan((_ticks >= 0) ? _ticks : -_ticks);
		}

		// 値で同じかの判定
		public override bool Equals (Object value) {
			return (value is GameTimeSpan) && (_ticks == ((GameTimeSpan)value)._ticks);
		}

		public bool Equals (GameTimeSpan obj) {
			return _ticks == obj._ticks;
		}

		// 同じか判定
		public static bool Equals (GameTimeSpan t1, GameTimeSpan t2) {
			return t1._ticks == t2._ticks;
		}

		// Hash 計算
		public override int GetHashCode () {
			return (int) _ticks ^ (int)(_ticks >> 32);
		}

		/// <summary>
		/// 時間を指定数に変換
		/// </summary>
		public static GameTimeSpan FromHours (double value) {
			return Interval(value, GameDateStandard.Instance.MillisPerHour);
		}

		// scale分の数値計算
		private static GameTimeSpan Interval (double value, int scale) {
			// NaN is rejected explicitly because both range comparisons below would be false for
			// it and let it through.
			if (Double.IsNaN(value)) {
				throw new ArgumentException ("Arg_CannotBeNaN");
			}
			Double tmp = value * scale;
			// Rounds half away from zero in milliseconds, then the cast truncates:
			// FromMilliseconds(0.4) gives 0.9 and thus 0, FromMilliseconds(-0.6) gives -1.1 and
			// thus -1. Infinities fail the range check.
			Double millis = tmp + (value >= 0 ? 0.5 : -0.5);
			if ((millis > MaxMilliSeconds) || (millis < MinMilliSeconds)) {
				throw new OverflowException ("Overflow_TimeSpanTooLong");
			}
			return new GameTimeSpan ((Int64)millis * GameDateStandard.Instance.TicksPerMillisecond);
		}
		/// <summary>
		/// ミリ秒を指定数に変換
		/// </summary>
		public static GameTimeSpan FromMilliseconds (double value) {
			return Interval (value, 1);
		}
		/// <summary>
		/// 分を指定数に変換
		/// </summary>
		public static GameTimeSpan FromMinutes (double value) {
			return Interval (value, GameDateStandard.Instance.MillisPerMinute);
		}

		// 符号を反転
		public GameTimeSpan Negate () {
			if (_ticks == MinValue._ticks) {
				throw new OverflowException("Overflow_NegateTwosCompNum");
			}
			return new GameTimeSpan (-_ticks);
		}

		// 秒を返す
		public static GameTimeSpan FromSeconds (double value) {
			return Interval (value, GameDateStandard.Instance.MillisPerSecond);
		}

		// Date演算	 
		public GameTimeSpan Subtract (GameTimeSpan ts) {
			Int64 result = _ticks - ts._ticks;
			// Subtraction can only overflow when the operands have different signs; it did if the
			// result's sign also differs from the first operand's, e.g. MinValue minus one tick.
			if (((_ticks >> 63) != (ts._ticks >> 63)) && ((_ticks >> 63) != (result >> 63))) {
				throw new OverflowException("Overflow_TimeSpanTooLong");
			}
			return new GameTimeSpan (result);
		}

		/// <summary>
		/// 世界単位からタイムスパンを得る
		/// </summary>
		public static GameTimeSpan FromTicks (Int64 value) {
			// Same as the tick constructor, with no checks.
			return new GameTimeSpan (value);
		}

		// 毎時を再度世界単位にコンバート
		internal static Int64 TimeToTicks (int hour, int minute, int second) {
			// As in the component constructor, this variable holds seconds per hour; hour, minute
			// and second are not bounded individually here, unlike GameDateTime's TimeToTicks, and
			// the product is formed in int before widening to Int64.
			int minutePerHour = GameDateStandard.Instance.MinutePerHour * GameDateStandard.Instance.SecondPerMinute;
			int secondPerMinute = GameDateStandard.Instance.SecondPerMinute;
			// 総秒数
			// TotalSecondsは11,990,400,000 
			// このチェックは TimeSpan に依存
			Int64 totalSeconds = hour * minutePerHour + minute * secondPerMinute + second;
			if (totalSeconds > MaxSeconds || totalSeconds < MinSeconds) {
				throw new ArgumentOutOfRangeException(null, "Overflow_TimeSpanTooLong");
			}

			return totalSeconds * GameDateStandard.Instance.TicksPerSecond;
		}

		// 文字列表示用
		public override string ToString () {
			// The format depends on Days and Hours: a span with no days and no hours shows
			// only minutes and seconds.
			if (this.Hours == 0 && this.Days == 0) {
				return string.Format ("{0:00}:{1:00}", this.Minutes, this.Seconds);
			} else if (this.Days == 0) {
				return string.Format ("{0:00}:{1:00}:{2:00}", this.Hours, this.Minutes, this.Seconds);
			} else {
				// Days are printed unpadded before a dot, then hours, minutes and seconds as two
				// digits; milliseconds never appear.
				return string.Format ("{0}.{1:00}:{2:00}:{3:00}", this.Days, this.Hours, this.Minutes, this.Seconds);
			}
		}

		/// <summary>
		/// タイムスパン(符号反転)演算用
		/// </summary>
		public static GameTimeSpan operator - (GameTimeSpan t) {
			if (t._ticks == MinValue._ticks) {
				throw new OverflowException("Overflow_NegateTwosCompNum");
			}
			return new GameTimeSpan (-t._ticks);
		}

		/// <summary>
		/// タイムスパン(減算)演算用
		/// </summary>
		public static GameTimeSpan operator - (GameTimeSpan t1, GameTimeSpan t2) {
			// The binary operators delegate to Subtract and Add so they share the same overflow
			// checks.
			return t1.Subtract (t2);
		}

		/// <summary>
		/// タイムスパン(単項子)演算用
		/// </summary>
		public static GameTimeSpan operator + (GameTimeSpan t) {
			return t;
		}

		/// <summary>
		/// タイムスパン(加算)演算用
		/// </summary>
		public static GameTimeSpan operator + (GameTimeSpan t1, GameTimeSpan t2) {
			return t1.Add (t2);
		}

		/// <summary>
		/// タイムスパン演算用
		/// </summary>
		public static bool operator == (GameTimeSpan t1, GameTimeSpan t2) {
			// Equality and ordering compare raw ticks only.
			return t1._ticks == t2._ticks;
		}

		/// <summary>
		/// タイムスパン演算用
		/// </summary>
		public static bool operator != (GameTimeSpan t1, GameTimeSpan t2) {
			return t1._ticks != t2._ticks;
		}

		/// <summary>
		/// タイムスパン演算用
		/// </summary>
		public static bool operator < (GameTimeSpan t1, GameTimeSpan t2) {
			return t1._ticks < t2._ticks;
		}

		/// <summary>
		/// タイムスパン演算用
		/// </summary>
		public static bool operator <= (GameTimeSpan t1, GameTimeSpan t2) {
			return t1._ticks <= t2._ticks;
		}

		/// <summary>
		/// タイムスパン演算用
		/// </summary>
		public static bool operator > (GameTimeSpan t1, GameTimeSpan t2) {
			return t1._ticks > t2._ticks;
		}

		/// <summary>
		/// タイムスパン演算用
		/// </summary>
		public static bool operator >= (GameTimeSpan t1, GameTimeSpan t2) {
			return t1._ticks >= t2._ticks;
		}
	}
}
