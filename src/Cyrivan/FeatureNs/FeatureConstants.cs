/*
 * Turns compact parameter strings into numeric modifiers and writes their values into description
 * text. A Modifier parses its string at construction, or again through SetParam, into either an
 * int array or a float array. GetValue scales the stored value by a multiplier and picks a random
 * point when the string gave a range. The three subclasses differ only in how they fill a
 * description: ModifierRatio writes a whole percent, ModifierPlusValue uses its chosen show type,
 * and ModifierId leaves the text alone and exposes its numbers as an id list instead.
 * DescriptionFiller always writes absolute values, so any sign must come from the text itself.
 */
using System.Globalization;
using UnityEngine;
using Boo.Lang;

namespace Cyrivan.FeatureNs
{
	/// <summary>
	/// Marker strings that can prefix a parameter; in this file only the "(+i)" marker is checked,
	/// by Modifier.ParseValue.
	/// </summary>
	public class FeatureConstants
	{
		public const string PlusValueMark = "(+)";

		public const string PlusIntValueMark = "(+i)";

		public const string IdValueMark = "(i)";

		public const string ChanceValueMark = "(c)";
	}

	public static class DescriptionFiller
	{
		private const string Number = "{0}";

		/// <summary>
		/// Replaces every "{0}" with the value as a whole percent, so 0.2 becomes 20 and -0.35
		/// becomes 35.
		/// </summary>
		public static string FillPercent(string text, float value)
		{
			int num = Mathf.RoundToInt(Mathf.Abs(value * 100f));
			return text.Replace("{0}", num.ToString());
		}

		public static string FillInt(string text, int value)
		{
			int num = Mathf.Abs(value);
			return text.Replace("{0}", num.ToString());
		}

		/// <summary>
		/// Writes one decimal digit using the current culture's decimal separator, so 2.34 becomes
		/// "2.3".
		/// </summary>
		public static string FillFloat(string text, float value)
		{
			float num = Mathf.Abs(value);
			string arg = string.Format("{0:0.0}", num);
			return text.Replace("{0}", arg);
		}
	}

	public abstract class Modifier
	{
		public int instanceId;

		/// <summary>
		/// Scale used by GetCurValue and the fill methods; it stays 0 until SetMultiple is called,
		/// so GetCurValue returns 0 before then.
		/// </summary>
		protected float multiple;

		public ValueShowType showValueType = ValueShowType.Int;

		/// <summary>
		/// ParseValue fills exactly one of these arrays per call, and GetValue reads the float
		/// array first, so a float array wins if both are set.
		/// </summary>
		protected int[] valueInt;

		protected float[] value;

		public Modifier(string value)
		{
			ParseValue(value);
		}

		/// <summary>
		/// Returns the stored value times multi. A two-part float range picks uniformly between its
		/// ends. A two-part int range adds one to the upper bound because the integer Random.Range
		/// excludes its maximum, so "(+i)3~5" yields 3, 4 or 5 before scaling. Any part after the
		/// second is ignored.
		/// </summary>
		protected virtual float GetValue(float multi)
		{
			if (this.value != null)
			{
				if (this.value.Length == 1)
				{
					return this.value[0] * multi;
				}
				return Random.Range(this.value[0], this.value[1]) * multi;
			}
			if (valueInt.Length == 1)
			{
				return (float)valueInt[0] * multi;
			}
			return (float)Random.Range(valueInt[0], valueInt[1] + 1) * multi;
		}

		public float GetCurValue()
		{
			return GetValue(multiple);
		}

		public virtual float GetInfluenceValue()
		{
			return GetCurValue();
		}

		/// <summary>
		/// Multiplier one step above the current one, used by FillNextDesc to preview the next
		/// level's value.
		/// </summary>
		protected float NextMultiple
		{
			get
			{
				return multiple + 1f;
			}
		}

		public void SetMultiple(float multiple)
		{
			this.multiple = multiple;
		}

		/// <summary>
		/// Splits on underscores; returns null for null or empty input.
		/// </summary>
		protected static string[] ParseParam(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return null;
			}
			string[] array = str.Split('_');
			if (array == null)
			{
				return null;
			}
			return array;
		}

		/// <summary>
		/// "0.1~0.3" gives [0.1, 0.3] and "0.5" gives [0.5]. Parsing is culture-invariant, so the
		/// decimal separator is always a dot, and a malformed part throws FormatException.
		/// </summary>
		protected static float[] ParseRangeValueFloat(string value)
		{
			string[] array = value.Split('~');
			if (array.Length > 1)
			{
				int num = array.Length;
				float[] array2 = new float[num];
				for (int i = 0; i < num; i++)
				{
					array2[i] = float.Parse(array[i], CultureInfo.InvariantCulture);
				}
				return array2;
			}
			return new float[1]
			{
				float.Parse(array[0], CultureInfo.InvariantCulture)
			};
		}

		/// <summary>
		/// Splits the same way as the float version, but int.Parse here uses the current culture.
		/// </summary>
		protected static int[] ParseRangeValueInt(string value)
		{
			string[] array = value.Split('~');
			if (array.Length > 1)
			{
				int num = array.Length;
				int[] array2 = new int[num];
				for (int i = 0; i < num; i++)
				{
					array2[i] = int.Parse(array[i]);
				}
				return array2;
			}
			return new int[1]
			{
				int.Parse(array[0])
			};
		}

		public abstract string FillDesc(string text);

		public abstract string FillNextDesc(string text);

		public virtual void SetParam(string param)
		{
			ParseValue(param);
		}

		/// <summary>
		/// A "(+i)" prefix selects integer parsing once the marker is removed; any other string is
		/// parsed as floats. Only the array chosen here is assigned, and the other keeps whatever
		/// it held before.
		/// </summary>
		private void ParseValue(string param)
		{
			if (param.StartsWith("(+i)"))
			{
				param = param.Replace("(+i)", string.Empty);
				valueInt = ParseRangeValueInt(param);
			}
			else
			{
				value = ParseRangeValueFloat(param);
			}
		}

		/// <summary>
		/// Replaces the float value with one fixed number. Because GetValue checks the float array
		/// first, this takes effect even for a modifier parsed with "(+i)".
		/// </summary>
		public void UpdateValue(float addValue)
		{
			value = new float[1]
			{
				addValue
			};
		}

		public virtual void SetExtraParam(string extraParam)
		{
		}
	}

	public class ModifierRatio : Modifier
	{
		public ModifierRatio(string value) : base(value)
		{
		}

		public static ModifierRatio CreateMRFromString(string str)
		{
			return new ModifierRatio(str);
		}

		public override string FillDesc(string text)
		{
			float num = GetValue(multiple);
			return DescriptionFiller.FillPercent(text, num);
		}

		public override string FillNextDesc(string text)
		{
			float num = GetValue(NextMultiple);
			return DescriptionFiller.FillPercent(text, num);
		}
	}

	public class ModifierPlusValue : Modifier
	{
		private ValueShowType showType = ValueShowType.Max;

		public ModifierPlusValue(string value, ValueShowType showType) : base(value)
		{
			this.showType = showType;
		}

		public override string FillDesc(string text)
		{
			float v = GetValue(multiple);
			return FillDesc(text, v);
		}

		/// <summary>
		/// Int rounds to the nearest whole number before FillInt takes the absolute value. Any show
		/// type other than Percent, Int or Float returns null.
		/// </summary>
		private string FillDesc(string text, float v)
		{
			if (showType == ValueShowType.Percent)
			{
				return DescriptionFiller.FillPercent(text, v);
			}
			if (showType == ValueShowType.Int)
			{
				int value = Mathf.RoundToInt(v);
				return DescriptionFiller.FillInt(text, value);
			}
			if (showType == ValueShowType.Float)
			{
				return DescriptionFiller.FillFloat(text, v);
			}
			return null;
		}

		public override string FillNextDesc(string text)
		{
			float v = GetValue(NextMultiple);
			return FillDesc(text, v);
		}

		public static ModifierPlusValue CreateMPVFromString(string str, ValueShowType showType)
		{
			return new ModifierPlusValue(str, showType);
		}
	}

	public class ModifierId : Modifier
	{
		public ModifierId(string value) : base(value)
		{
		}

		/// <summary>
		/// Lists the parsed numbers as ids, rounding float values to the nearest int. This List is
		/// Boo.Lang's type, from the using directive.
		/// </summary>
		public List<int> GetAllIdValue()
		{
			List<int> list = new List<int>();
			if (value != null)
			{
				float[] array = value;
				foreach (float value2 in array)
				{
					list.Add(Mathf.RoundToInt(value2));
				}
				return list;
			}
			int[] array2 = valueInt;
			foreach (int value3 in array2)
			{
				list.Add(value3);
			}
			return list;
		}

		/// <summary>
		/// Ids are not written into descriptions, so the text passes through unchanged.
		/// </summary>
		public override string FillDesc(string text)
		{
			return text;
		}

		public override string FillNextDesc(string text)
		{
			return text;
		}

		public static ModifierId CreateMIFromString(string str)
		{
			return new ModifierId(str);
		}
	}
}
