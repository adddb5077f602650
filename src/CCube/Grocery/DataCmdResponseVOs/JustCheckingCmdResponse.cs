using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// What the customer should check before checking out.
	/// </summary>
	public class JustCheckingCmdResponse : DataResponse
	{
		public JustCheckingEntity JustChecking { get; set; }
	}
}
