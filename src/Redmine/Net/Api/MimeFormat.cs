/*
 * An enum with a single member, Xml, whose value is zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Redmine.Net.Api
{
	public enum MimeFormat
	{
		Xml = 0,
	}
}
