/*
 * A portal gives its id and holds a limit text that can be read and replaced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.PortalNs
{
	public interface IPortal
	{
		int GetPortalId();

		string GetLimitText();

		void SetLimitText(string text);
	}
}
