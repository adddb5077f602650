using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Common.Entity.Tactical;

namespace CCube.Common.DataCmdResponseVOs
{
	/// <summary>
	/// The versions supported of an application.
	/// </summary>
	public class GetAppVersionCmdResponse : DataResponse
	{
		public GetAppVersionEntity GetAppVersion { get; set; }
	}
}
