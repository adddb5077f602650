using System;

namespace CCube.Core.SystemProfile
{
	/// <summary>
	/// The profile of the system the framework is initialised for (GaltatiaAppDelegate.Initialise takes one; nothing reads from it).
	/// </summary>
	public class SystemProfileInfo
	{
	}
}
