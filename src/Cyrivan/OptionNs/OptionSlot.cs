/*
 * Holds one named setting of a given DataType, stores it in PlayerPrefs and hands it out through
 * implicit conversions. A slot has a field for every supported type, but Load and Save touch only
 * the field matching Type. Callers set the value with the matching SetValue overload and read it
 * by casting the slot.
 */
using UnityEngine;

namespace Cyrivan.OptionNs
{
	public class OptionSlot
	{
		private int ValueInt;

		private float ValueFloat;

		private string ValueString;

		private bool ValueBool;

		/// <summary>
		/// IntVector2 and Vector2 values are stored as two prefs, Key + "_X" and Key + "_Y".
		/// </summary>
		private IntVector2 ValueVec2;

		private Vector2 ValueVector2;

		public string Key { get; private set; }

		public DataType Type { get; private set; }
		
		/// <summary>
		/// Each typed constructor first resets every field in Init, then sets only the field for
		/// its argument, whatever Type says.
		/// </summary>
		public OptionSlot(string key, DataType type, bool valueBool)
		{
			Init(key, type);
			this.ValueBool = valueBool;
		}

		public OptionSlot(string key, DataType type, float valuefloat)
		{
			Init(key, type);
			this.ValueFloat = valuefloat;
		}

		public OptionSlot(string key, DataType type, int v)
		{
			Init(key, type);
			this.ValueInt = v;
		}

		public OptionSlot(string key, DataType type, string v)
		{
			Init(key, type);
			this.ValueString = v;
		}

		public OptionSlot(string key, DataType type, Vector2 v)
		{
			Init(key, type);
			this.ValueVector2 = v;
		}

		public OptionSlot(string key, DataType type, IntVector2 v)
		{
			Init(key, type);
			this.ValueVec2 = v;
		}

		public OptionSlot(string key, DataType type)
		{
			Init(key, type);
		}

		private void Init(string key, DataType type)
		{
			Key = key;
			Type = type;
			ValueInt = 0;
			ValueFloat = 0;
			// An unset String slot reads as "None", not as empty or null.
			ValueString = "None";
			ValueBool = false;
			ValueVec2 = IntVector2.Zero;
			ValueVector2 = Vector2.zero;
		}

		/// <summary>
		/// Each conversion returns only its own field, regardless of Type: casting an Int slot to
		/// float gives ValueFloat, still 0 unless set.
		/// </summary>
		public static implicit operator int(OptionSlot data)
		{
			return data.ValueInt;
		}

		public static implicit operator float(OptionSlot data)
		{
			return data.ValueFloat;
		}

		public static implicit operator bool(OptionSlot data)
		{
			return data.ValueBool;
		}

		public static implicit operator string(OptionSlot data)
		{
			return data.ValueString;
		}

		public static implicit operator IntVector2(OptionSlot data)
		{
			return data.ValueVec2;
		}

		public static implicit operator Vector2(OptionSlot data)
		{
			return data.ValueVector2;
		}

		public void SetValue(int value)
		{
			ValueInt = value;
		}

		public void SetValue(float value)
		{
			ValueFloat = value;
		}

		public void SetValue(bool value)
		{
			ValueBool = value;
		}

		public void SetValue(string value)
		{
			ValueString = value;
		}

		public void SetValue(IntVector2 value)
		{
			ValueVec2 = value;
		}

		public void SetValue(Vector2 value)
		{
			ValueVector2 = value;
		}

		public void Load()
		{
			switch (Type)
			{
				case DataType.Int:
					// The current value is the fallback, so a missing key keeps whatever was set
					// before Load.
					ValueInt = PlayerPrefs.GetInt(Key, ValueInt);
					break;
				case DataType.Float:
					ValueFloat = PlayerPrefs.GetFloat(Key, ValueFloat);
					break;
				case DataType.String:
					ValueString = PlayerPrefs.GetString(Key, ValueString);
					break;
				case DataType.Bool:
					// Bools are stored as ints; any positive value reads as true, and a missing
					// key keeps the current value.
					if (PlayerPrefs.HasKey(Key))
					{
						int val = PlayerPrefs.GetInt(Key, 0);
						ValueBool = val > 0 ? true : false;
					}
					break;
				case DataType.IntVec2:
					ValueVec2.x = PlayerPrefs.GetInt(Key + "_X", ValueVec2.x);
					ValueVec2.y = PlayerPrefs.GetInt(Key + "_Y", ValueVec2.y);
					break;
				case DataType.Vec2:
					ValueVector2.x = PlayerPrefs.GetFloat(Key + "_X", ValueVector2.x);
					ValueVector2.y = PlayerPrefs.GetFloat(Key + "_Y", ValueVector2.y);
					break;
				default:
					break;
			}
		}

		public void Save()
		{
			switch (Type)
			{
				case DataType.Int:
					PlayerPrefs.SetInt(Key, ValueInt);
					break;
				case DataType.Float:
					PlayerPrefs.SetFloat(Key, ValueFloat);
					break;
				case DataType.String:
					PlayerPrefs.SetString(Key, ValueString);
					break;
				case DataType.Bool:
					// Stored as 1 or 0, matching the greater-than-zero test in Load.
					PlayerPrefs.SetInt(Key, ValueBool ? 1 : 0);
					break;
				case DataType.IntVec2:
					PlayerPrefs.SetInt(Key + "_X", ValueVec2.x);
					PlayerPrefs.SetInt(Key + "_Y", ValueVec2.y);
					break;
				case DataType.Vec2:
					PlayerPrefs.SetFloat(Key + "_X", ValueVector2.x);
					PlayerPrefs.SetFloat(Key + "_Y", ValueVector2.y);
					break;
				default:
					break;
			}
		}
	}
}
