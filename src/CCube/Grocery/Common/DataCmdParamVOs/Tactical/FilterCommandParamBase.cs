using System;
using System.Collections.Generic;

using CCube.Core.Common;
using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.Common.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Parameters of an action that lists products a page at a time, with the customer's filters.
	/// </summary>
	public class FilterCommandParamBase : DataCmdParamVO
	{
		/// <summary>
		/// The page asked for, from 1.
		/// </summary>
		public int Page { get; set; }

		/// <summary>
		/// The order the products are listed in.
		/// </summary>
		public SortOrder SortBy { get; set; }

		/// <summary>
		/// Comma-separated facet ids of the departments to keep.
		/// </summary>
		public string Department { get; set; }

		public string Aisle { get; set; }

		public string Shelf { get; set; }

		public string Brand { get; set; }

		public string Promotion { get; set; }

		/// <summary>
		/// Filter expressions are kept as plain strings and passed on unchanged; nothing here
		/// checks their form.
		/// </summary>
		public string FavouritesFilterExpression { get; set; }

		public string NewProductsFilterExpression { get; set; }

		public string FilterBySpecialOfferNumber { get; set; }

		public bool IsFavouritesFilterAvailable { get; set; }

		public bool IsNewProductFilterAvailable { get; set; }

		public bool IsSpecialOffersFilterAvailable { get; set; }
	}
}
