/*
 * Names the main menu's pages; each value indexes its page in MainMenuUICtr's pages array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.UISystemNs.MainMenu
{
	public enum MainMenuPage
	{
		Package = 0,
		ActorInfo = 1,
		Synthesis = 2,
		Mission = 3,
		Likeability = 4,
		Map = 5,
		Calendar = 6,
		/// <summary>
		/// Not a page: curPage holds it until the first page shows, so CurUI returns null.
		/// </summary>
		max = 7,
	}
}
