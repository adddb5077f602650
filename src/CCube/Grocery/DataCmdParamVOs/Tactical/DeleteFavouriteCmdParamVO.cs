using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Removes products from the customer's favourites.
	/// </summary>
	public class DeleteFavouriteCmdParamVO : DataCmdParamVO
	{
		public DeleteFavouriteCmdParamVO(string baseProductIds)
		{
			BaseProductIds = baseProductIds;
		}

		/// <summary>
		/// Comma-separated base product ids.
		/// </summary>
		public string BaseProductIds { get; set; }
	}
}
