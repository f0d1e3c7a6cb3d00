/*
 * Do-nothing UI. It keeps the target callback and ignores aim lists. TreasureRevealer falls back
 * to it when no other implementation is created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Cyrivan.TreasureRevealerNs
{
	public class EmptyTreasureRelvealerUI : ITreasureRevealerUI
	{
		public Action<TreasureRevealer.ItemMetaData> OnGetTargetCB { get; set; }
		public void OnAim(List<TreasureRevealer.ItemMetaData> target)
		{
		}
	}
}
