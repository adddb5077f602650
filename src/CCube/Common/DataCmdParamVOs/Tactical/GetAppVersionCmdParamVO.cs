using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Common.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the versions supported of an application on a platform.
	/// </summary>
	public class GetAppVersionCmdParamVO : DataCmdParamVO
	{
		public GetAppVersionCmdParamVO(string applicationName, string platformName)
		{
			ApplicationName = applicationName;
			PlatformName = platformName;
		}

		public string ApplicationName { get; set; }

		public string PlatformName { get; set; }
	}
}
