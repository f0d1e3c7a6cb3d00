/*
 * Abstract base for home units that hold nutrient for one seed type, with capacity taken from the
 * container component. Subclasses change the level only through ChangeNutrient, which clamps it to
 * 0..MaxNutrient and raises OnNutrientChange with whether the player caused the change.
 */
using System.IO;
using UnityEngine;
using System;
using Fenbemex;
using Cyrivan.ItemSystem;

namespace Cyrivan.HomeNs
{
	public abstract class NutrientContainerUnit : Unit
	{
		#region event
		public event Action<bool> OnNutrientChange;
		#endregion
		#region lifecycle
		public NutrientContainerUnit(ItemFarmNormalItemCmpt item, ItemNutrientContainerCmpt container)
		{
			SeedType = (SeedTypeEnum)item.SystemID;
			MaxNutrient = container.MaxPoint;
		}

		public SeedTypeEnum SeedType
		{
			get; protected set;
		}

		public float CurrentNutrient
		{
			get; private set;
		}

		public int MaxNutrient
		{
			get; protected set;
		}

		#endregion
		protected void ChangeNutrient(float value, bool changeByPlayer = false)
		{
			this.CurrentNutrient += value;
			// Adding 30 to a level of 90 with capacity 100 leaves 100; the excess is dropped.
			this.CurrentNutrient = Mathf.Clamp(CurrentNutrient, 0, (float)MaxNutrient);
			if (OnNutrientChange != null)
			{
				OnNutrientChange(changeByPlayer);
			}
		}

		#region 存储与读取
		/// <summary>
		/// After the base data come seed type, capacity and level, read back in that order.
		/// </summary>
		protected override void OnSerialize(BinaryWriter w)
		{
			base.OnSerialize(w);
			w.Write((int)SeedType);
			w.Write(MaxNutrient);
			w.Write(CurrentNutrient);
		}

		protected override void OnDeserialize(BinaryReader r)
		{
			base.OnDeserialize(r);
			SeedType = (SeedTypeEnum)r.ReadInt32();
			MaxNutrient = r.ReadInt32();
			CurrentNutrient = r.ReadSingle();
		}
		#endregion
	} 
}
