/*
 * A target that offers a configurable list of actions, each with its own tooltip text. The list
 * holds at most one item per action type. Adding, changing or removing an item calls SetChanged,
 * so the change is reported through WasChanged. A configured action raises TriggerEvent with that
 * action and counts as handled, and tooltips are built one per item in list order.
 */
using System;
using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan
{
	public class PlayerTargetMultiAction : PlayerTargetBase
	{
		[Serializable]
		public class ActionItem
		{
			public InputSolutionNs.ActionType action;

			public string tooltipText;

			/// <summary>
			/// A leading "#" followed by an integer is treated as a text id, so "#42" becomes
			/// TextMgr.GetStr(42); "#abc" is returned unchanged, "#" included.
			/// </summary>
			public string GetTooltipText()
			{
				if (string.IsNullOrEmpty(tooltipText))
				{
					return null;
				}
				if (tooltipText.StartsWith("#"))
				{
					string s = tooltipText.Substring(1);
					int result = 0;
					if (int.TryParse(s, out result))
					{
						return TextMgr.GetStr(result);
					}
				}
				return tooltipText;
			}
		}

		public event Action<InputSolutionNs.ActionType> TriggerEvent;

		[SerializeField]
		private List<ActionItem> items = new List<ActionItem>(2);

		public void ClearAction()
		{
			items.Clear();
			SetChanged();
		}

		/// <summary>
		/// The text is resolved once here and stored as a plain string.
		/// </summary>
		public void SetAction(InputSolutionNs.ActionType action, int tooltipTextId)
		{
			SetAction(action, TextMgr.GetStr(tooltipTextId));
		}

		/// <summary>
		/// Reuses the existing item for this action if there is one, so an action's entry keeps its
		/// place in the list.
		/// </summary>
		public void SetAction(InputSolutionNs.ActionType action, string tooltipText)
		{
			ActionItem actionItem = GetItem(action);
			if (actionItem == null)
			{
				actionItem = new ActionItem();
				items.Add(actionItem);
			}
			actionItem.action = action;
			actionItem.tooltipText = tooltipText;
			SetChanged();
		}

		public void RemoveAction(InputSolutionNs.ActionType action)
		{
			ActionItem item = GetItem(action);
			if (item != null)
			{
				items.Remove(item);
				SetChanged();
			}
		}

		private ActionItem GetItem(InputSolutionNs.ActionType action)
		{
			return items.Find(delegate(ActionItem item)
			{
				if (action == item.action)
				{
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// Returns true for any configured action, even when TriggerEvent has no subscribers.
		/// </summary>
		protected override bool TryDoAction(InputSolutionNs.ActionType action)
		{
			ActionItem item = GetItem(action);
			if (item == null)
			{
				return false;
			}
			if (this.TriggerEvent != null)
			{
				this.TriggerEvent(action);
			}
			return true;
		}

		protected override IndicatorNs.TooltipItem[] GetTooltipItems()
		{
			IndicatorNs.TooltipItem[] array = new IndicatorNs.TooltipItem[items.Count];
			for (int i = 0; i < items.Count; i++)
			{
				array[i] = Module<InputSolutionNs.PlayerActionModule>.Self.GetTooltipItem(items[i].action);
				array[i].description = items[i].GetTooltipText();
			}
			return array;
		}
	}
}
