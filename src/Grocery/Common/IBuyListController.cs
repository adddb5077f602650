using System;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The buy list: its products by category and its image.
	/// </summary>
	public interface IBuyListController : IProductProvider
	{
		event BuyListUpdateHandler BuyListImageUpdated;
		event BuyListUpdateHandler BuyListDetailsUpdated;
		bool IsBuyListImageAvailable(out string imageFilePath);
		void CheckBuyListDataExpired(bool checkAPI=true);
		IEnumerable<string> Categories();
		bool UpdateCategory(string category);
	}
}
