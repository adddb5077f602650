using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The state of this version of the application.
	/// </summary>
	public class GetAppStatusCmdResponse : DataResponse
	{
		public AppStatusEntity AppStatusEntity { get; set; }
	}
}
