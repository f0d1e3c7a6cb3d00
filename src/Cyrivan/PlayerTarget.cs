/*
 * Makes an object respond to the interact action by raising events, and shows a tooltip describing
 * it. Interaction goes through Trigger, which gives preEventor priority: while preEventor has any
 * subscriber, the interact action does not raise eventor.
 */
using System;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan
{
	public class PlayerTarget : PlayerTargetBase
	{
		public class TriggerEventArg
		{
			public PlayerTarget target;
		}
		
		public event Action<TriggerEventArg> preEventor;

		public event Action<TriggerEventArg> eventor;

		[SerializeField]
		private int descriptionTextId;

		public void SetDescId(int strId)
		{
			descriptionTextId = strId;
		}

		/// <summary>
		/// Only one of the two events fires per interaction. DoObjectAction is the path that
		/// reaches eventor whatever preEventor holds.
		/// </summary>
		private void Trigger()
		{
			if (preEventor != null)
			{
				preEventor(
					new TriggerEventArg
					{
						target = this
					});
			}
			else if (eventor != null)
			{
				eventor(
					new TriggerEventArg
					{
						target = this
					});
			}
		}

		protected override bool TryDoAction(InputSolutionNs.ActionType action)
		{
			if (action == InputSolutionNs.ActionType.ActionInteract)
			{
				Trigger();
				return true;
			}
			return false;
		}

		public void DoObjectAction()
		{
			if (eventor != null)
			{
				eventor(
					new TriggerEventArg
					{
						target = this
					});
			}
		}

		/// <summary>
		/// Starts from the input module's tooltip for the interact action; an id of 0 or less
		/// clears the description.
		/// </summary>
		protected override IndicatorNs.TooltipItem[] GetTooltipItems()
		{
			IndicatorNs.TooltipItem tooltipItem = Module<InputSolutionNs.PlayerActionModule>.Self.GetTooltipItem(InputSolutionNs.ActionType.ActionInteract);
			if (descriptionTextId > 0)
			{
				tooltipItem.description = TextMgr.GetStr(descriptionTextId);
			}
			else
			{
				tooltipItem.description = null;
			}
			return new IndicatorNs.TooltipItem[1]
			{
				tooltipItem
			};
		}
	}
}
