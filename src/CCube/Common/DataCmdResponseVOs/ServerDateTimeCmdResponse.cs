using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Common.Entity.Tactical;

namespace CCube.Common.DataCmdResponseVOs
{
	/// <summary>
	/// The web API's date and time.
	/// </summary>
	public class ServerDateTimeCmdResponse : DataResponse
	{
		public ServerDateTimeEntity ServerDateTime { get; set; }
	}
}
