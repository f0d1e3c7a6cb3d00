/*
 * Link between the revealer and its UI: OnAim sends candidates out, and OnGetTargetCB reports the
 * chosen one back.
 */
using System;
using System.Collections.Generic;

namespace Cyrivan.TreasureRevealerNs
{
	public interface ITreasureRevealerUI
	{
		Action<TreasureRevealer.ItemMetaData> OnGetTargetCB { get; set; }
		void OnAim(List<TreasureRevealer.ItemMetaData> target);
	}
}
