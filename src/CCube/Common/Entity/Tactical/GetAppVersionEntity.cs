using System;
using System.Collections.Generic;

namespace CCube.Common.Entity.Tactical
{
	/// <summary>
	/// The OS versions the application supports and its latest version.
	/// </summary>
	public class GetAppVersionEntity
	{
		public string MinOSVersion { get; set; }

		public string MaxOSVersion { get; set; }

		public string LatestApplicationVersion { get; set; }
	}
}
