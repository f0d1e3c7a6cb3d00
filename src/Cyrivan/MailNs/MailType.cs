/*
 * Lists the kinds of mail, each with a fixed integer value from zero to six.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.MailNs
{
	public enum MailType
	{
		Common = 0,
		Gift = 1,
		Mission = 2,
		Newspaper = 3,
		Notification = 4,
		LearnCreation = 5,
		DateMessage = 6,
	}
}
