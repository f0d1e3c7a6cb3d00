/*
 * Outcomes a PK bout can end with; None is the zero default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.PKSystemNs
{
	public enum PKFinishTypeEnum
	{
		None = 0,
		Victory = 1,
		Fail = 2,
		TimeOut = 3,
		Teminate = 4,
		Draw = 5,
	}
}
