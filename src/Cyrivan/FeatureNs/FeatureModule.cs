/*
 * Keeps the active modifiers in one ModifierGroup per FeatureType and answers queries by
 * delegating to the group for the requested type. AddModifier parses a "Type_param" string through
 * ModifierGroupFactory, creates the type's group on first use, adds the modifier and returns its
 * instance id. Removal, updates and description filling locate a modifier by id by scanning every
 * group. Each successful add, remove or update raises ChangedEvent with the affected type. A query
 * on a type with no group returns 0 or an empty list instead of failing.
 */
using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.FeatureNs
{
	public class FeatureModule : Module<FeatureModule>
	{
		/// <summary>
		/// One slot per FeatureType value cast to int; a slot stays null until a modifier of that
		/// type is added.
		/// </summary>
		private ModifierGroup[] allModifiers = new ModifierGroup[46];

		public event System.Action<FeatureType> ChangedEvent;

		protected override void OnInit()
		{
			base.OnInit();
		}

		/// <summary>
		/// Resets the factory's id counter to 0 together with the groups, so ids start over after
		/// the module restarts.
		/// </summary>
		protected override void OnTerminate()
		{
			base.OnTerminate();
			ModifierGroupFactory.idGenerator = 0;
			allModifiers = new ModifierGroup[46];
		}

		private ModifierGroup this[FeatureType type]
		{
			get
			{
				return allModifiers[(int)type];
			}
		}

		public float ModifyFloat(FeatureType type, params object[] value)
		{
			if (this[type] == null)
			{
				return 0f;
			}
			return this[type].ApplyFloat(value);
		}

		public List<int> ModifyIdList(FeatureType type, params object[] value)
		{
			if (this[type] == null)
			{
				return new List<int>();
			}
			return this[type].ApplyIdList(value);
		}

		public List<DoubleInt> ModifyDoubleIntList(FeatureType type, params object[] value)
		{
			if (this[type] == null)
			{
				return new List<DoubleInt>();
			}
			return this[type].ApplyDoubleIntList(value);
		}

		/// <summary>
		/// FeatureType.Max marks an unparsable string. Both that case and an add the group rejects
		/// return -1 without raising ChangedEvent. multiple is passed to the group unchanged.
		/// </summary>
		public int AddModifier(string typeParam, int multiple = 1)
		{
			string paramStr = null;
			FeatureType type = ModifierGroupFactory.GetType(typeParam, out paramStr);
			if (type == FeatureType.Max)
			{
				Debug.LogError("FeatureString is null!" + typeParam);
				return -1;
			}
			if (allModifiers[(int)type] == null)
			{
				allModifiers[(int)type] = ModifierGroupFactory.Create(type);
			}
			int num = allModifiers[(int)type].AddModifier(type, paramStr, multiple);
			if (num == -1)
			{
				return -1;
			}
			if (this.ChangedEvent != null)
			{
				this.ChangedEvent(type);
			}
			return num;
		}

		/// <summary>
		/// Rebuilds a "TypeName_param" string from the enum name and the factory's encoding of
		/// addValue, then goes through the string overload so all parsing happens in one place.
		/// </summary>
		public int AddModifier(FeatureType type, float addValue)
		{
			string paramStr = CreateTypeAddParamFromTypeValue(type, addValue);
			return AddModifier(paramStr);
		}

		/// <summary>
		/// Stops at the first group that holds the id, so at most one modifier is removed per call.
		/// </summary>
		public void RemoveModifier(int instanceId)
		{
			ModifierGroup[] array = allModifiers;
			foreach (ModifierGroup modifierGroup in array)
			{
				if (modifierGroup != null)
				{
					Modifier modifier = modifierGroup.FindModifier(instanceId);
					if (modifier != null)
					{
						modifierGroup.RemoveModifier(modifier);
						if (this.ChangedEvent != null)
						{
							this.ChangedEvent(modifierGroup.type);
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// Logs and returns without raising ChangedEvent when no modifier has the id.
		/// </summary>
		public void UpdateModifier(int instanceId, string param)
		{
			FeatureType type;
			Modifier modifier = FindModifier(instanceId, out type);
			if (modifier == null)
			{
				Debug.LogError("update Modifier failed: " + param);
				return;
			}
			ModifierFactory.UpdateModifier(modifier, param);
			if (this.ChangedEvent != null)
			{
				this.ChangedEvent(type);
			}
		}

		public void UpdateAddValueModifier(int instanceId, float AddValue)
		{
			FeatureType type;
			Modifier modifier = FindModifier(instanceId, out type);
			if (modifier == null)
			{
				Debug.LogError("update Modifier failed: " + instanceId);
				return;
			}
			ModifierFactory.UpdateAddFixedValueModifier(modifier, AddValue);
			if (this.ChangedEvent != null)
			{
				this.ChangedEvent(type);
			}
		}

		public void UpdateModifier(int instanceId, int multiple)
		{
			FeatureType type;
			Modifier modifier = FindModifier(instanceId, out type);
			if (modifier == null)
			{
				Debug.LogError("update Modifier failed: " + instanceId);
				return;
			}
			ModifierFactory.UpdateModifier(modifier, multiple);
			if (this.ChangedEvent != null)
			{
				this.ChangedEvent(type);
			}
		}

		private Modifier FindModifier(int instanceId)
		{
			ModifierGroup[] array = allModifiers;
			foreach (ModifierGroup modifierGroup in array)
			{
				if (modifierGroup != null)
				{
					Modifier modifier = modifierGroup.FindModifier(instanceId);
					if (modifier != null)
					{
						return modifier;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Sets type to FeatureType.Max when nothing matches, alongside the null result.
		/// </summary>
		public Modifier FindModifier(int instanceId, out FeatureType type)
		{
			ModifierGroup[] array = allModifiers;
			foreach (ModifierGroup modifierGroup in array)
			{
				if (modifierGroup != null)
				{
					Modifier modifier = modifierGroup.FindModifier(instanceId);
					if (modifier != null)
					{
						type = modifierGroup.type;
						return modifier;
					}
				}
			}
			type = FeatureType.Max;
			return null;
		}

		/// <summary>
		/// Logs and returns the text untouched when the id is unknown.
		/// </summary>
		public string FillDesc(int instanceId, string text)
		{
			Modifier modifier = FindModifier(instanceId);
			if (modifier == null)
			{
				Debug.LogError("FillDesc failed: " + instanceId);
				return text;
			}
			return modifier.FillDesc(text);
		}

		public string FillNextDesc(int instanceId, string text)
		{
			Modifier modifier = FindModifier(instanceId);
			if (modifier == null)
			{
				Debug.LogError("FillDesc failed: " + instanceId);
				return text;
			}
			return modifier.FillNextDesc(text);
		}

		/// <summary>
		/// Returns -1 and sets type to FeatureType.Max for an unknown type string; otherwise the
		/// factory reads the fixed add value from the parameter part.
		/// </summary>
		public float ParseValueFromTypeParam(string typeParam, out FeatureType type)
		{
			string paramStr;
			type = ModifierGroupFactory.GetType(typeParam, out paramStr);
			if (type == FeatureType.Max)
			{
				Debug.LogError("FeatureString is null!" + typeParam);
				return -1f;
			}
			return ModifierGroupFactory.GetParamStrAddFixedValue(paramStr);
		}

		private string CreateTypeAddParamFromTypeValue(FeatureType type, float addValue)
		{
			string arg = ModifierGroupFactory.CreateAddParamFromFixedValue(addValue);
			return type.ToString() + "_" + arg;
		}
	}
}
