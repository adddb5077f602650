using System;
using System.Collections.Generic;

namespace CCube.Common.Entity.Tactical
{
	/// <summary>
	/// The web API's date and time.
	/// </summary>
	public class ServerDateTimeEntity
	{
	}
}
