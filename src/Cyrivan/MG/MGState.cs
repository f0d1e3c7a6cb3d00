/*
 * Declares three states, Single, Propose and Marriage, numbered 0, 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
namespace Cyrivan.MG
{
	public enum MGState
	{
		Single = 0,
		Propose = 1,
		Marriage = 2,
	}
}
